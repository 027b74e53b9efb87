/*
 * Holds one threshold row of a settings form: a title, an enable flag with an optional link to
 * other rows, and four thresholds kept as strings. Changing IsEnable on a row whose CheckLink is 0
 * or more sends a CheckLinkPack through the MVVM Light Messenger, so that registered handlers can
 * follow. UpdateEnable changes the flag without sending. The warning, protection and
 * protection-recovery setters parse the text, check it against inclusive bounds and store it
 * rounded to a whole number. The warning recovery setter skips the bound check. The Set methods
 * store text with no checks at all.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Model.Monitoring;
using System;

namespace RalvaTix.Model.Setting
{
    public class BMSFormConfig2 : ObservableObject
    {
        private string title = "设置项1";
        private bool isEnable;
        private bool checkMethod;
        private bool hasCheck = true;
        /// <summary>
        /// Default -1 means IsEnable changes are never broadcast until a link id of 0 or more is
        /// assigned.
        /// </summary>
        private int checkLink = -1;
        private string warnningValue = "0";
        private string warnningRecoveryValue = "0";
        private string protectValue = "0";
        private string protectionRecoveryValue = "0";
        /// <summary>
        /// All bounds default to 0, so until a caller sets them, only 0 passes the setters' range
        /// checks.
        /// </summary>
        public double MinWarnning = 0;
        public double MaxWarnning = 0;
        public double MinProtect = 0;
        public double MaxProtect = 0;
        public double MinProtectRecovery = 0;
        public double MaxProtectRecovery = 0;
        public BMSFormConfig2()
        {

        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public bool IsEnable
        {
            get { return isEnable; }
            set
            {
                isEnable = value;
                // The field is stored before the message goes out, and PropertyChanged is raised
                // only after the send returns.
                if (CheckLink >= 0)
                {
                    // Only recipients registered for CheckLinkPack with the same "CheckLink" token
                    // receive this.
                    Messenger.Default.Send<CheckLinkPack>(new CheckLinkPack(CheckLink, value), "CheckLink");
                }
                RaisePropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// Sets the flag and notifies bindings without sending a CheckLinkPack. Code reacting to a
        /// link message can update this row this way without sending another message in turn.
        /// </summary>
        public void UpdateEnable(bool isenable)
        {
            this.isEnable = isenable;
            RaisePropertyChanged("IsEnable");
        }

        /// <summary>
        /// 是否要显示选择框
        /// </summary>
        public bool HasCheck
        {
            get { return hasCheck; }
            set
            {
                hasCheck = value;
                RaisePropertyChanged("HasCheck");
            }
        }

        /// <summary>
        /// 是否关联选中，-1表示不联动
        /// </summary>
        public int CheckLink
        {
            get { return checkLink; }
            set
            {
                checkLink = value;
                RaisePropertyChanged("CheckLink");
            }
        }
        /// <summary>
        /// 最大值
        /// </summary>
        public string WarnningValue
        {
            get { return warnningValue; }
            set
            {
                double val = 0;
                // Text that does not parse shows ErrNotice1 and keeps the previous value; no
                // exception is thrown.
                if (double.TryParse(value, out val))
                {
                    // Bounds are inclusive: with 0 and 100, both "0" and "100" pass, while "100.4"
                    // fails here before any rounding.
                    if (val < MinWarnning || val > MaxWarnning)
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice2") + MinWarnning.ToString() + "-" + MaxWarnning.ToString() + ResourceManager.Current.GetStringResourceByKey("ErrNotice3"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Error);
                        return;
                    }

                    // Math.Round with no mode rounds halves to even, so "2.5" is stored as "2" and
                    // "3.5" as "4".
                    this.warnningValue = Math.Round(val, 0).ToString();
                    RaisePropertyChanged("WarnningValue");
                }
                else
                {
                    Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice1"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Error);
                    return;
                }
            }
        }

        /// <summary>
        /// 恢复值
        /// </summary>
        public string WarnningRecoveryValue
        {
            get { return warnningRecoveryValue; }
            set
            {
                double val = 0;
                // No bound check applies here, so any parseable number is rounded and stored,
                // including negatives.
                if (double.TryParse(value, out val))
                {

                    this.warnningRecoveryValue = Math.Round(val, 0).ToString();
                    RaisePropertyChanged("WarnningRecoveryValue");
                }
                else
                {
                    Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice1"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Error);
                    return;
                }
            }
        }

        /// <summary>
        /// 检查方式
        /// </summary>
        public bool CheckMethod
        {
            get { return checkMethod; }
            set
            {
                checkMethod = value;
                RaisePropertyChanged("CheckMethod");
            }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public string ProtectValue
        {
            get { return protectValue; }
            set
            {
                double val = 0;
                if (double.TryParse(value, out val))
                {
                    if (val < MinProtect || val > MaxProtect)
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice2") + MinProtect.ToString() + "-" + MaxProtect.ToString() + ResourceManager.Current.GetStringResourceByKey("ErrNotice3"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Error);
                        return;
                    }

                    this.protectValue = Math.Round(val, 0).ToString();
                    RaisePropertyChanged("ProtectValue");
                }
                else
                {
                    Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice1"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Error);
                    return;
                }
            }
        }

        /// <summary>
        /// 设置值
        /// </summary>
        public void SetWarnningValue(string value)
        {
            // Stores the text as given, with no parsing, range check or rounding. The value shown
            // can therefore hold decimals or lie outside MinWarnning and MaxWarnning.
            this.warnningValue = value;
            RaisePropertyChanged("WarnningValue");
        }

        /// <summary>
        /// Same unchecked path as SetWarnningValue, for the warning recovery value.
        /// </summary>
        public void SetWarnningRecoveryValue(string value)
        {
            this.warnningRecoveryValue = value;
            RaisePropertyChanged("WarnningRecoveryValue");
        }

        /// <summary>
        /// Same unchecked path for the protection value; MinProtect and MaxProtect are not applied.
        /// </summary>
        public void SetProtectValue(string value)
        {
            this.protectValue = value;
            RaisePropertyChanged("ProtectValue");
        }
        public void SetProtectionRecoveryValue(string value)
        {
            this.protectionRecoveryValue = value;
            RaisePropertyChanged("ProtectionRecoveryValue");
        }
        /// <summary>
        /// 恢复值
        /// </summary>
        public string ProtectionRecoveryValue
        {
            get { return protectionRecoveryValue; }
            set
            {
                double val = 0;
                if (double.TryParse(value, out val))
                {
                    // Checked against MinProtectRecovery and MaxProtectRecovery, which are
                    // separate from the protection bounds. A recovery value can therefore be
                    // accepted regardless of the current ProtectValue.
                    if (val < MinProtectRecovery || val > MaxProtectRecovery)
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice2") + MinProtectRecovery.ToString() + "-" + MaxProtectRecovery.ToString() + ResourceManager.Current.GetStringResourceByKey("ErrNotice3"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Error);
                        return;
                    }

                    // Rounded with the same halves-to-even rule as the other thresholds before
                    // storing.
                    this.protectionRecoveryValue = Math.Round(val, 0).ToString();
                    RaisePropertyChanged("ProtectionRecoveryValue");
                }
                else
                {
                    Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice1"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Error);
                    return;
                }
            }
        }
    }
}
