/*
 * Reads and updates application settings kept in Upper.db: the single UpperSetting row with ID 1,
 * its language field, and StationSettings rows by project. Each method opens a DbHelper for one
 * statement. GetUpdateSetting maps the row field by field with TryParse, so missing or non-numeric
 * values become 0, and null text columns become empty strings.
 */
using System.Data.SQLite;
using ZenriRen;
using ZenriRen.EnumObj;

namespace LorroRix
{
    public class UpperDal
    {

        public bool RemoveStationSetting(string projectName)
        {
            var db = new DbHelper(DataBaseType.UpperDataBase);
            // Deletes every row for the project and then vacuums the file in the same command;
            // true when the command reports a positive count.
            var sql = "delete from StationSettings where ProjectName=@ProjectName;vacuum;";
            var result = db.ExecuteNonQuery(sql, new SQLiteParameter("@ProjectName", projectName));
            return result > 0;
        }


        /// <summary>
        /// 修改通用设定
        /// </summary>
        /// <returns></returns>
        public bool CommSetting(UpperSetting us)
        {
            var db = new DbHelper(DataBaseType.UpperDataBase);

            // Updates only the row with ID 1; DefaultLanguage is not part of this statement and is
            // changed through LanguageSetting. If that row is missing, nothing changes and false
            // is returned.
            var sql = "update [UpperSetting] set MainFormName=@MainFormName,ProtocolVer=@ProtocolVer,UserType=@UserType,HasBmsSn=@HasBmsSn,HasPackSn=@HasPackSn,StoreInfoMaxCount=@StoreInfoMaxCount,NeedHandShake=@NeedHandShake,IsAutoConnected=@IsAutoConnected,IsSetDefaultShow=@IsSetDefaultShow,IsCurrGroupShow=@IsCurrGroupShow,IsVoltGroupShow=@IsVoltGroupShow,IsIpShow=@IsIpShow ,IsShowLogo=@IsShowLogo  where [ID]=1;";
            var result = db.ExecuteNonQuery(sql,
                new SQLiteParameter("@MainFormName", us.MainFormName),
                new SQLiteParameter("@ProtocolVer", us.ProtocolVer),
                new SQLiteParameter("@UserType", us.UserType),
                new SQLiteParameter("@HasBmsSn", us.HasBmsSn),
                new SQLiteParameter("@HasPackSn", us.HasPackSn),
                new SQLiteParameter("@StoreInfoMaxCount", us.StoreInfoMaxCount),
                new SQLiteParameter("@NeedHandShake", us.NeedHandShake),
                new SQLiteParameter("@IsAutoConnected", us.IsAutoConnected),
                new SQLiteParameter("@IsSetDefaultShow", us.IsSetDefaultShow),
                new SQLiteParameter("@IsCurrGroupShow", us.IsCurrGroupShow),
                new SQLiteParameter("@IsVoltGroupShow", us.IsVoltGroupShow),
                new SQLiteParameter("@IsIpShow", us.IsIpShow),
                new SQLiteParameter("@IsShowLogo", us.IsShowLogo));
            return result > 0;
        }

        /// <summary>
        /// 修改语言
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public bool LanguageSetting(string language)
        {
            var db = new DbHelper(DataBaseType.UpperDataBase);

            // Changes only DefaultLanguage on the ID 1 row and leaves the other settings as they
            // are.
            var sql = "update [UpperSetting] set DefaultLanguage=@DefaultLanguage where [ID]=1;";
            var result = db.ExecuteNonQuery(sql, new SQLiteParameter("@DefaultLanguage", language));
            return result > 0;
        }


        /// <summary>
        /// 获取软件配置
        /// </summary>
        /// <returns></returns>
        public UpperSetting GetUpdateSetting()
        {
            // Returned even when row 1 is missing, so callers get default values rather than null.
            var upperSetting = new UpperSetting();
            var db = new DbHelper(DataBaseType.UpperDataBase);
            var sql = "select  *  from [UpperSetting] us where us.id=1 ;";
            var table = db.GetTableBySql(sql);
            if (table != null && table.Rows.Count > 0)
            {
                var row = table.Rows[0];
                upperSetting.MainFormName = row["MainFormName"] + "";
                upperSetting.ProtocolVer = row["ProtocolVer"] + "";
                int userType;
                // UserType and the flag columns are read as integers; for example, a null HasBmsSn
                // becomes 0.
                int.TryParse(row["UserType"] + "", out userType);
                upperSetting.UserType = userType;
                upperSetting.DefaultLanguage = row["DefaultLanguage"] + "";
                int hasBmsSn;
                int.TryParse(row["HasBmsSn"] + "", out hasBmsSn);
                upperSetting.HasBmsSn = hasBmsSn;

                int hasPackSn;
                int.TryParse(row["HasPackSn"] + "", out hasPackSn);
                upperSetting.HasPackSn = hasPackSn;

                ushort storeInfoMaxCount;
                // StoreInfoMaxCount is parsed as ushort, so a stored value outside 0 to 65535,
                // such as 70000, becomes 0.
                ushort.TryParse(row["StoreInfoMaxCount"] + "", out storeInfoMaxCount);
                upperSetting.StoreInfoMaxCount = storeInfoMaxCount;

                int needHandShake;
                int.TryParse(row["NeedHandShake"] + "", out needHandShake);
                upperSetting.NeedHandShake = needHandShake;

                int isShowLogo;
                int.TryParse(row["IsShowLogo"] + "", out isShowLogo);
                upperSetting.IsShowLogo = isShowLogo;

                int IsAutoConnected;
                int.TryParse(row["IsAutoConnected"] + "", out IsAutoConnected);
                upperSetting.IsAutoConnected = IsAutoConnected;

                int isSetDefaultShow;
                int.TryParse(row["IsSetDefaultShow"] + "", out isSetDefaultShow);
                upperSetting.IsSetDefaultShow = isSetDefaultShow;

                int IsCurrGroupShow;
                int.TryParse(row["IsCurrGroupShow"] + "", out IsCurrGroupShow);
                upperSetting.IsCurrGroupShow = IsCurrGroupShow;

                int IsVoltGroupShow;
                int.TryParse(row["IsVoltGroupShow"] + "", out IsVoltGroupShow);
                upperSetting.IsVoltGroupShow = IsVoltGroupShow;

                int IsIpShow;
                int.TryParse(row["IsIpShow"] + "", out IsIpShow);
                upperSetting.IsIpShow = IsIpShow;
            }
            if (table != null)
            {
                // The table is disposed once its values have been copied into upperSetting.
                table.Dispose();
            }
            return upperSetting;
        }
    }
}
