/*
 * Maintains the application settings row and StationSettings entries through DbHelper on the
 * UpperSetting database. The settings live in a single row with ID 1. The update methods rewrite
 * fields of that row, and GetUpdateSetting reads it back into an UpperSetting object. Text values
 * have single quotes doubled before they enter the SQL. Updates report success when DbHelper
 * returns a positive count.
 */
using System;
using System.Data;
using System.Linq;
using ZenriRen;

namespace LorroRix
{
    public class UpperDal
    {
        /// <summary>
        /// Deletes every StationSettings row for the project, then vacuums. It returns true when
        /// DbHelper reports a positive count for the batch.
        /// </summary>
        public bool RemoveStationSetting(string projectName)
        {
            DbHelper dh = new DbHelper(ZenriRen.EnumObj.DataBaseType.UpperSetting);
            string strSql = string.Format("delete from StationSettings where ProjectName='{0}';vacuum;", (projectName ?? "").Replace("'", "''"));
            return dh.ExecuteNonQuery(strSql)>0;
        }

        /// <summary>
        /// Only the row with ID 1 is updated, so if that row is absent nothing changes and false is
        /// returned. Non-string values are written as their ToString text inside quotes.
        /// </summary>
        public bool CommSetting(UpperSetting us)
        {
            DbHelper dh = new DbHelper(ZenriRen.EnumObj.DataBaseType.UpperSetting);
            string updatesql = string.Format("update [UpperSetting] " +
"set MainFormName='{0}',ProtocolVer='{1}',UserType='{2}',HasBmsSn='{3}',HasPackSn='{4}',"
+ "StoreInfoMaxCount='{5}',NeedHandShake='{6}',"
+ "IsAutoConnected='{7}',IsSetDefaultShow='{8}',IsCurrGroupShow='{9}',IsVoltGroupShow='{10}',IsIpShow='{11}'"
+ " ,IsShowLogo='{12}'  where [ID]=1;", (us.MainFormName ?? "").Replace("'", "''"),(us.ProtocolVer ?? "").Replace("'", "''"),us.UserType,us.HasBmsSn,us.HasPackSn,us.StoreInfoMaxCount,us.NeedHandShake,us.IsAutoConnected,us.IsSetDefaultShow,us.IsCurrGroupShow,us.IsVoltGroupShow,us.IsIpShow,us.IsShowLogo);
            int k = dh.ExecuteNonQuery(updatesql);
            return k>0;
        }
        /// <summary>
        /// Changes only DefaultLanguage in row 1, leaving every other setting as it is.
        /// </summary>
        public bool LanguageSetting(string language)
        {
            DbHelper dh = new DbHelper(ZenriRen.EnumObj.DataBaseType.UpperSetting);
            string updatesql = string.Format("update [UpperSetting] " +
                                             "set DefaultLanguage='{0}' where [ID]=1;", (language ?? "").Replace("'", "''"));
            int k = dh.ExecuteNonQuery(updatesql);
            return k > 0;
        }
        /// <summary>
        /// If row 1 is missing, a new UpperSetting with no field set is returned. Each flag is
        /// parsed as int and stays 0 on unparsable text.
        /// </summary>
        public UpperSetting GetUpdateSetting()
        {
            UpperSetting ups = new UpperSetting();
            DbHelper dh = new DbHelper(ZenriRen.EnumObj.DataBaseType.UpperSetting);
            DataTable dt = dh.GetTableBySql("select  *  from [UpperSetting] us where us.id=1 ;");
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                ups.MainFormName = dr["MainFormName"] + "";
                ups.ProtocolVer = dr["ProtocolVer"] + "";
                int userType;
                int.TryParse(dr["UserType"] + "", out userType);
                ups.UserType = userType;
                ups.DefaultLanguage = dr["DefaultLanguage"] + "";
                int hasBmsSn;
                int.TryParse(dr["HasBmsSn"] + "", out hasBmsSn);
                ups.HasBmsSn = hasBmsSn;
                int hasPackSn;
                int.TryParse(dr["HasPackSn"] + "", out hasPackSn);
                ups.HasPackSn = hasPackSn;
                ushort storeInfoMaxCount;
                // StoreInfoMaxCount must be a whole number from 0 to 65535; anything else leaves
                // it 0.
                ushort.TryParse(dr["StoreInfoMaxCount"] + "", out storeInfoMaxCount);
                ups.StoreInfoMaxCount = storeInfoMaxCount;
                int needHandShake;
                int.TryParse(dr["NeedHandShake"] + "", out needHandShake);
                ups.NeedHandShake = needHandShake;
                int isShowLogo;
                int.TryParse(dr["IsShowLogo"] + "", out isShowLogo);
                ups.IsShowLogo = isShowLogo;
                int isAutoConnected;
                int.TryParse(dr["IsAutoConnected"] + "", out isAutoConnected);
                ups.IsAutoConnected = isAutoConnected;
                int isSetDefaultShow;
                int.TryParse(dr["IsSetDefaultShow"] + "", out isSetDefaultShow);
                ups.IsSetDefaultShow = isSetDefaultShow;
                int isCurrGroupShow;
                int.TryParse(dr["IsCurrGroupShow"] + "", out isCurrGroupShow);
                ups.IsCurrGroupShow = isCurrGroupShow;
                int isVoltGroupShow;
                int.TryParse(dr["IsVoltGroupShow"] + "", out isVoltGroupShow);
                ups.IsVoltGroupShow = isVoltGroupShow;
                int isIpShow;
                int.TryParse(dr["IsIpShow"] + "", out isIpShow);
                ups.IsIpShow = isIpShow; 
            }
            if (dt != null)
                dt.Dispose();
            return ups;
        }
        
    }
}
