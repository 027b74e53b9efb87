/*
 * Gathers three setting collections into one object: BMSFormConfig1 rows, BMSFormConfig2 rows and
 * BMSSettingPack groups, each starting empty. Unlike the other setting classes, it raises no
 * change notifications. A collection assigned through these setters is therefore not announced to
 * anything bound to the old one.
 */
using System.Collections.ObjectModel;

namespace RalvaTix.Model.Setting
{
    public class ExportConfigFile
    {
        ObservableCollection<BMSFormConfig1> formCfg1 = new ObservableCollection<BMSFormConfig1>();
        ObservableCollection<BMSFormConfig2> formCfg2 = new ObservableCollection<BMSFormConfig2>();
        ObservableCollection<BMSSettingPack> bmsCfgs = new ObservableCollection<BMSSettingPack>();

        public ObservableCollection<BMSFormConfig1> FormCfg1
        {
            get
            {
                return formCfg1;
            }

            set
            {
                formCfg1 = value;
            }
        }

        public ObservableCollection<BMSFormConfig2> FormCfg2
        {
            get
            {
                return formCfg2;
            }

            set
            {
                formCfg2 = value;
            }
        }

        public ObservableCollection<BMSSettingPack> BmsCfgs
        {
            get
            {
                return bmsCfgs;
            }

            set
            {
                bmsCfgs = value;
            }
        }
    }
}
