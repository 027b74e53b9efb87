/*
 * Holds one set of threshold values for a settings form and reports edits to bound views through
 * ObservableObject change notifications. Four of the text properties parse the entered text, check
 * it against public Min/Max limit fields, round it to two decimals and store it as a string.
 * Out-of-range or unparsable input only shows a warning notice and keeps the old value. The Set*
 * methods write the stored strings as given, without parsing or range checks, and still raise
 * notifications. The limit fields must be assigned before user edits, because the setters read
 * them on every assignment.
 */
using GalaSoft.MvvmLight;
using RalvaTix;
using System;

namespace RalvaTix.Model
{
    namespace Setting
    {
        public class BMSFormConfig1 : ObservableObject
        {
            private string title = "设置项1";
            /// <summary>
            /// Inclusive bounds for WarnningValue: a value equal to either end is accepted. Like
            /// the other limit pairs, both default to 0, so until they are assigned every value
            /// other than 0 fails the range check.
            /// </summary>
            public double MinWarnning;
            public double MaxWarnning;
            /// <summary>
            /// Inclusive bounds checked by the ProtectValue setter.
            /// </summary>
            public double MinProtect;
            public double MaxProtect;
            /// <summary>
            /// Inclusive bounds checked by the ProtectionRecoveryValue setter.
            /// </summary>
            public double MinProtectRecovery;
            public double MaxProtectRecovery;
            /// <summary>
            /// Inclusive bounds checked by the ProtectionDelayValue setter.
            /// </summary>
            public double MinProtectDelay;
            public double MaxProtectDelay;
            private bool isEnable = false;
            public BMSFormConfig1()
            {

            }

            public String Title
            {
                get { return title; }
                // Raises the change notification on every assignment, even when the title is
                // unchanged.
                set { title = value; RaisePropertyChanged("Title"); }
            }

            public bool IsEnable
            {
                get { return isEnable; }
                set {
                    // Stored without any check; the notification is raised even when the value is
                    // the same.
                    isEnable = value;
                    RaisePropertyChanged("IsEnable");
                }
            }

            /// <summary>
            /// Backing text for WarnningValue, kept as a string so the bound text box shows exactly
            /// the stored form.
            /// </summary>
            string warnningValue = "0";

            public string WarnningValue
            {
                get { return warnningValue; }
                // Worked case with MinWarnning 0 and MaxWarnning 5: "3.14159" parses, passes the
                // range check and is stored as "3.14". "7" shows ErrNotice2 + "0-5" + ErrNotice3
                // and leaves the stored text unchanged.
                set {
                    double value1 = 0;
                    var m = double.TryParse(value, out value1);
                    if (m)
                    {
                        if (value1 < MinWarnning || value1 > MaxWarnning)
                        {
                            Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice2") 
                                + MinWarnning.ToString() + "-" + MaxWarnning.ToString() + 
                                ResourceManager.Current.GetStringResourceByKey("ErrNotice3"), 
                                ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 
                                3, Panuon.UI.Silver.MessageBoxIcon.Warning);
                            // Leaves without storing anything or raising a notification, so the
                            // previous value stays in place.
                            return;
                        }
                        // Math.Round keeps two decimals, and ToString formats with the current
                        // culture, so the decimal separator follows the machine's settings.
                        warnningValue = Math.Round(value1,2).ToString();
                        RaisePropertyChanged("WarnningValue");
                        
                    }
                    else
                    {
                        // Reached for null, empty or non-numeric text. double.TryParse also uses
                        // the current culture, so "1,5" and "1.5" may be read differently on
                        // different machines.
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice1"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Warning);
                    }
                    
                }
            }
            string warnningRecoveryValue = "0";

            public string WarnningRecoveryValue
            {
                get { return warnningRecoveryValue; }
                // Unlike the other validated setters, this one has no range check: any parsable
                // number is accepted. For example, "-12.3456" is stored as "-12.35".
                set 
                {
                    double value1 = 0;
                    var m = double.TryParse(value, out value1);
                    if (m)
                    {
                        warnningRecoveryValue = Math.Round(value1, 2).ToString();
                        RaisePropertyChanged("WarnningRecoveryValue");
                    }
                    else
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice1"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Warning);
                    }
                }
            }
            /// <summary>
            /// 用于配置文件的载入
            /// </summary>
            /// <param name="value"></param>
            public void SetWarnningValue(string value) 
            {
                // Stores the text exactly as loaded, with no parsing, rounding or range check. An
                // out-of-range or non-numeric value from a file is therefore kept and shown as is.
                warnningValue = value;
                RaisePropertyChanged("WarnningValue");
            }

            /// <summary>
            /// The Set* methods all follow the same pattern: they write the backing string directly
            /// and notify under the matching property name.
            /// </summary>
            public void SetWarnningRecoveryValue(string value)
            {
                warnningRecoveryValue = value;
                RaisePropertyChanged("WarnningRecoveryValue");
            }

            public void SetProtectValue(string value)
            {
                protectValue = value;
                RaisePropertyChanged("ProtectValue");
            }

            public void SetProtectionRecoveryValue(string value)
            {
                 protectionRecoveryValue = value;
                RaisePropertyChanged("ProtectionRecoveryValue");
            }
            public void SetProtectionDelayValue(string value)
            {
                protectionDelayValue = value;
                RaisePropertyChanged("ProtectionDelayValue");
            }
            /// <summary>
            /// Backing text for ProtectValue; the default "0" only passes the range check if 0 lies
            /// within MinProtect to MaxProtect.
            /// </summary>
            string protectValue = "0";

            public string ProtectValue
            {
                get { return protectValue; }
                set 
                {
                    double value1 = 0;
                    var m = double.TryParse(value, out value1);
                    if (m)
                    {
                        // Same inclusive check as WarnningValue. For example, with MinProtect 2
                        // and MaxProtect 4, "4" is accepted and "4.01" is rejected.
                        if (value1 < MinProtect || value1 > MaxProtect)
                        {
                            Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice2")
                                + MinProtect.ToString() + "-" + MaxProtect.ToString() +
                                ResourceManager.Current.GetStringResourceByKey("ErrNotice3"),
                                ResourceManager.Current.GetStringResourceByKey("ParameterSetting"),
                                3, Panuon.UI.Silver.MessageBoxIcon.Warning);
                            return;
                        }
                        protectValue = Math.Round(value1, 2).ToString();
                        RaisePropertyChanged("ProtectValue");
                    }
                    else
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice1"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Warning);
                    }
                }
            }

            bool checkMethod = false;

            public bool CheckMethod
            {
                get { return checkMethod; }
                // Plain flag with notification on every set; no validation.
                set { checkMethod = value;
                    RaisePropertyChanged("CheckMethod");
                }
            }


            string protectionRecoveryValue = "0";

            public string ProtectionRecoveryValue
            {
                get { return protectionRecoveryValue; }
                set 
                {
                    double value1 = 0;

                    var m = double.TryParse(value, out value1);

                    if (m)
                    {

                        // A rejected value leaves protectionRecoveryValue unchanged, and the
                        // notice shows the allowed range, such as "1-3".
                        if (value1 < MinProtectRecovery || value1 > MaxProtectRecovery)
                        {
                            Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice2")
                                + MinProtectRecovery.ToString() + "-" + MaxProtectRecovery.ToString() +
                                ResourceManager.Current.GetStringResourceByKey("ErrNotice3"),
                                ResourceManager.Current.GetStringResourceByKey("ParameterSetting"),
                                3, Panuon.UI.Silver.MessageBoxIcon.Warning);
                            return;
                        }
                        protectionRecoveryValue = Math.Round(value1, 2).ToString();
                        RaisePropertyChanged("ProtectionRecoveryValue");
                    }
                    else
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice1"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Warning);
                    }
                }
            }
            string protectionDelayValue = "0";

            public string ProtectionDelayValue
            {
                get { return protectionDelayValue; }
                set {
                    double value1 = 0;

                    var m = double.TryParse(value, out value1);


                    if (m)
                    {
                        // The delay is validated like the other limits. A value that rounds into
                        // range after two decimals is still rejected if the raw number lies
                        // outside the range.
                        if (value1 < MinProtectDelay || value1 > MaxProtectDelay)
                        {
                            Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice2")
                                + MinProtectDelay.ToString() + "-" + MaxProtectDelay.ToString() +
                                ResourceManager.Current.GetStringResourceByKey("ErrNotice3"),
                                ResourceManager.Current.GetStringResourceByKey("ParameterSetting"),
                                3, Panuon.UI.Silver.MessageBoxIcon.Warning);
                            return;
                        }
                        protectionDelayValue = Math.Round(value1,2).ToString();
                        RaisePropertyChanged("ProtectionDelayValue");
                    }
                    else
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice1"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Warning);
                    }
                }
            }
        }

    }
}
