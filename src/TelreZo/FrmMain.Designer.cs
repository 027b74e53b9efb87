namespace TelreZo
{
    partial class FrmMain
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanelOut = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.grpbxSerialPort = new System.Windows.Forms.GroupBox();
            this.cmbPort = new System.Windows.Forms.ComboBox();
            this.cmbBaudRate = new System.Windows.Forms.ComboBox();
            this.btnOpenOrClose = new System.Windows.Forms.Button();
            this.btnTryConnect = new System.Windows.Forms.Button();
            this.picLanguage = new System.Windows.Forms.PictureBox();
            this.timeLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanelLeft = new System.Windows.Forms.TableLayoutPanel();
            this.pnlAddress = new System.Windows.Forms.Panel();
            this.lblAdr = new System.Windows.Forms.Label();
            this.txtAdr = new System.Windows.Forms.TextBox();
            this.lblCapPack = new System.Windows.Forms.Label();
            this.cmbCurrentPackNo = new System.Windows.Forms.ComboBox();
            this.lblCapPackCount = new System.Windows.Forms.Label();
            this.txt_PackCount = new System.Windows.Forms.TextBox();
            this.chkPolling = new System.Windows.Forms.CheckBox();
            this.cmbInterval = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.btnPack1 = new System.Windows.Forms.Button();
            this.btnPack2 = new System.Windows.Forms.Button();
            this.btnPack3 = new System.Windows.Forms.Button();
            this.btnPack4 = new System.Windows.Forms.Button();
            this.btnPack5 = new System.Windows.Forms.Button();
            this.btnPack6 = new System.Windows.Forms.Button();
            this.btnPack7 = new System.Windows.Forms.Button();
            this.btnPack8 = new System.Windows.Forms.Button();
            this.btnPack9 = new System.Windows.Forms.Button();
            this.btnPack10 = new System.Windows.Forms.Button();
            this.btnPack11 = new System.Windows.Forms.Button();
            this.btnPack12 = new System.Windows.Forms.Button();
            this.btnPack13 = new System.Windows.Forms.Button();
            this.btnPack14 = new System.Windows.Forms.Button();
            this.btnPack15 = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tab_RealTimeData = new System.Windows.Forms.TabPage();
            this.tbpnlSysInfo = new System.Windows.Forms.TableLayoutPanel();
            this.lblVersionlbl = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblBarcodelbl = new System.Windows.Forms.Label();
            this.lblBarcode = new System.Windows.Forms.Label();
            this.lblMainPackSn = new System.Windows.Forms.Label();
            this.lblButtomSn = new System.Windows.Forms.Label();
            this.lblCapSmallSn = new System.Windows.Forms.Label();
            this.Label4 = new System.Windows.Forms.Label();
            this.lblCapProtocol = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.lblChar = new System.Windows.Forms.Label();
            this.lblDisChar = new System.Windows.Forms.Label();
            this.lblCharMos = new System.Windows.Forms.Label();
            this.lblDisCharMos = new System.Windows.Forms.Label();
            this.lblFully = new System.Windows.Forms.Label();
            this.lblHeater = new System.Windows.Forms.Label();
            this.lblAcin = new System.Windows.Forms.Label();
            this.lblLimit = new System.Windows.Forms.Label();
            this.grpSwicthControl = new System.Windows.Forms.GroupBox();
            this.lblCapCharMos = new System.Windows.Forms.Label();
            this.btnCharMos = new System.Windows.Forms.Button();
            this.lblCapDisCharMos = new System.Windows.Forms.Label();
            this.btnDisCharMos = new System.Windows.Forms.Button();
            this.lblCapAudioAlarm = new System.Windows.Forms.Label();
            this.btnAudioAlarm = new System.Windows.Forms.Button();
            this.lblCapLightAlarm = new System.Windows.Forms.Label();
            this.btnLightAlarm = new System.Windows.Forms.Button();
            this.label166 = new System.Windows.Forms.Label();
            this.btnLimit = new System.Windows.Forms.Button();
            this.btnSleep = new System.Windows.Forms.Button();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.cell_TextBox1 = new System.Windows.Forms.TextBox();
            this.lblBalance1 = new System.Windows.Forms.Label();
            this.cell_TextBox2 = new System.Windows.Forms.TextBox();
            this.lblBalance2 = new System.Windows.Forms.Label();
            this.cell_TextBox3 = new System.Windows.Forms.TextBox();
            this.lblBalance3 = new System.Windows.Forms.Label();
            this.cell_TextBox4 = new System.Windows.Forms.TextBox();
            this.lblBalance4 = new System.Windows.Forms.Label();
            this.cell_TextBox5 = new System.Windows.Forms.TextBox();
            this.lblBalance5 = new System.Windows.Forms.Label();
            this.cell_TextBox6 = new System.Windows.Forms.TextBox();
            this.lblBalance6 = new System.Windows.Forms.Label();
            this.cell_TextBox7 = new System.Windows.Forms.TextBox();
            this.lblBalance7 = new System.Windows.Forms.Label();
            this.cell_TextBox8 = new System.Windows.Forms.TextBox();
            this.lblBalance8 = new System.Windows.Forms.Label();
            this.cell_TextBox9 = new System.Windows.Forms.TextBox();
            this.lblBalance9 = new System.Windows.Forms.Label();
            this.cell_TextBox10 = new System.Windows.Forms.TextBox();
            this.lblBalance10 = new System.Windows.Forms.Label();
            this.cell_TextBox11 = new System.Windows.Forms.TextBox();
            this.lblBalance11 = new System.Windows.Forms.Label();
            this.cell_TextBox12 = new System.Windows.Forms.TextBox();
            this.lblBalance12 = new System.Windows.Forms.Label();
            this.cell_TextBox13 = new System.Windows.Forms.TextBox();
            this.lblBalance13 = new System.Windows.Forms.Label();
            this.cell_TextBox14 = new System.Windows.Forms.TextBox();
            this.lblBalance14 = new System.Windows.Forms.Label();
            this.cell_TextBox15 = new System.Windows.Forms.TextBox();
            this.lblBalance15 = new System.Windows.Forms.Label();
            this.cell_TextBox16 = new System.Windows.Forms.TextBox();
            this.lblBalance16 = new System.Windows.Forms.Label();
            this.cell_TextBox17 = new System.Windows.Forms.TextBox();
            this.lblBalance17 = new System.Windows.Forms.Label();
            this.cell_TextBox18 = new System.Windows.Forms.TextBox();
            this.lblBalance18 = new System.Windows.Forms.Label();
            this.cell_TextBox19 = new System.Windows.Forms.TextBox();
            this.lblBalance19 = new System.Windows.Forms.Label();
            this.cell_TextBox20 = new System.Windows.Forms.TextBox();
            this.lblBalance20 = new System.Windows.Forms.Label();
            this.cell_TextBox21 = new System.Windows.Forms.TextBox();
            this.lblBalance21 = new System.Windows.Forms.Label();
            this.cell_TextBox22 = new System.Windows.Forms.TextBox();
            this.lblBalance22 = new System.Windows.Forms.Label();
            this.cell_TextBox23 = new System.Windows.Forms.TextBox();
            this.lblBalance23 = new System.Windows.Forms.Label();
            this.cell_TextBox24 = new System.Windows.Forms.TextBox();
            this.lblBalance24 = new System.Windows.Forms.Label();
            this.tlpPackSummary = new System.Windows.Forms.TableLayoutPanel();
            this.label49 = new System.Windows.Forms.Label();
            this.txtVolt = new System.Windows.Forms.TextBox();
            this.label50 = new System.Windows.Forms.Label();
            this.txtCurrent = new System.Windows.Forms.TextBox();
            this.label51 = new System.Windows.Forms.Label();
            this.txtRemain = new System.Windows.Forms.TextBox();
            this.label52 = new System.Windows.Forms.Label();
            this.txtFull = new System.Windows.Forms.TextBox();
            this.label53 = new System.Windows.Forms.Label();
            this.txtSoc = new System.Windows.Forms.TextBox();
            this.lblCapSoh = new System.Windows.Forms.Label();
            this.txtSoh = new System.Windows.Forms.TextBox();
            this.lblCapCycle = new System.Windows.Forms.Label();
            this.txtCycle = new System.Windows.Forms.TextBox();
            this.lblCapMaxVolt = new System.Windows.Forms.Label();
            this.textBox14 = new System.Windows.Forms.TextBox();
            this.lblMaxVolCellNo = new System.Windows.Forms.Label();
            this.lblCapMaxSpacer = new System.Windows.Forms.Label();
            this.lblCapMinVolt = new System.Windows.Forms.Label();
            this.textBox23 = new System.Windows.Forms.TextBox();
            this.lblMinVolCellNo = new System.Windows.Forms.Label();
            this.lblCapMinSpacer = new System.Windows.Forms.Label();
            this.lblCapVoltDiff = new System.Windows.Forms.Label();
            this.txtVoltDiff = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tlpPackAlarm = new System.Windows.Forms.TableLayoutPanel();
            this.lblCapWarning = new System.Windows.Forms.Label();
            this.txtWarnig = new System.Windows.Forms.TextBox();
            this.lblCapProtect = new System.Windows.Forms.Label();
            this.txtProtected = new System.Windows.Forms.TextBox();
            this.lblCapFault = new System.Windows.Forms.Label();
            this.txtFault = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.rdo0 = new System.Windows.Forms.RadioButton();
            this.rdo1 = new System.Windows.Forms.RadioButton();
            this.rdo2 = new System.Windows.Forms.RadioButton();
            this.rdo3 = new System.Windows.Forms.RadioButton();
            this.rdo4 = new System.Windows.Forms.RadioButton();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.gridvwRealData = new System.Windows.Forms.DataGridView();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.chk_AutomaticStorage = new System.Windows.Forms.CheckBox();
            this.chkIsMonitor = new System.Windows.Forms.CheckBox();
            this.btn_ClearRealTimeData = new System.Windows.Forms.Button();
            this.btn_SaveRealTimeData = new System.Windows.Forms.Button();
            this.lblSaveTbName = new System.Windows.Forms.Label();
            this.lblHasRecordCount = new System.Windows.Forms.Label();
            this.btnReSaveRealData = new System.Windows.Forms.Button();
            this.pnlRowSelectedSet = new System.Windows.Forms.Panel();
            this.chkRealDataToBottom = new System.Windows.Forms.CheckBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.gridvwStorageInfo = new System.Windows.Forms.DataGridView();
            this.panel18 = new System.Windows.Forms.Panel();
            this.lblCapStoreBegin = new System.Windows.Forms.Label();
            this.txtStoreBegin = new System.Windows.Forms.TextBox();
            this.lblCapStoreEnd = new System.Windows.Forms.Label();
            this.txtStoreEnd = new System.Windows.Forms.TextBox();
            this.btnStoreRead = new System.Windows.Forms.Button();
            this.btnStorePause = new System.Windows.Forms.Button();
            this.btnStoreSave = new System.Windows.Forms.Button();
            this.btnStoreDelete = new System.Windows.Forms.Button();
            this.rdStoreNone = new System.Windows.Forms.RadioButton();
            this.rdStoreToBottom = new System.Windows.Forms.RadioButton();
            this.lblStoreMsg = new System.Windows.Forms.Label();
            this.pnlStoreRowSelectedSet = new System.Windows.Forms.Panel();
            this.tbpnlBMStime = new System.Windows.Forms.TableLayoutPanel();
            this.btnBMStimeRead = new System.Windows.Forms.Button();
            this.btnBMStimeWrite = new System.Windows.Forms.Button();
            this.label182 = new System.Windows.Forms.Label();
            this.chkBmsTimeAutoWrite = new System.Windows.Forms.CheckBox();
            this.lblTimeAutoWriteStatus = new System.Windows.Forms.Label();
            this.tabpgParamsSetting = new System.Windows.Forms.TabPage();
            this.tableLayoutPanelParamAll = new System.Windows.Forms.TableLayoutPanel();
            this.btnParamsRead = new System.Windows.Forms.Button();
            this.btnParamsWrite = new System.Windows.Forms.Button();
            this.btnParamsReset = new System.Windows.Forms.Button();
            this.btnParamsSetDefault = new System.Windows.Forms.Button();
            this.btnParamsExport = new System.Windows.Forms.Button();
            this.btnParamsImport = new System.Windows.Forms.Button();
            this.lblCapCmdAddr = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.lblParamRed54 = new System.Windows.Forms.Label();
            this.tbpnlParamsAll = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel19 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tableLayoutPanel19 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label93 = new System.Windows.Forms.Label();
            this.parameterText_1 = new System.Windows.Forms.ComboBox();
            this.lblParamRed1 = new System.Windows.Forms.Label();
            this.label94 = new System.Windows.Forms.Label();
            this.parameterText_2 = new System.Windows.Forms.ComboBox();
            this.lblParamRed2 = new System.Windows.Forms.Label();
            this.label95 = new System.Windows.Forms.Label();
            this.parameterText_3 = new System.Windows.Forms.ComboBox();
            this.lblParamRed3 = new System.Windows.Forms.Label();
            this.label187 = new System.Windows.Forms.Label();
            this.parameterText_4 = new System.Windows.Forms.ComboBox();
            this.lblParamRed4 = new System.Windows.Forms.Label();
            this.tableLayoutPanel20 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tableLayoutPanel20 = new System.Windows.Forms.Label();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.label189 = new System.Windows.Forms.Label();
            this.parameterText_5 = new System.Windows.Forms.ComboBox();
            this.lblParamRed5 = new System.Windows.Forms.Label();
            this.label190 = new System.Windows.Forms.Label();
            this.parameterText_6 = new System.Windows.Forms.ComboBox();
            this.lblParamRed6 = new System.Windows.Forms.Label();
            this.label191 = new System.Windows.Forms.Label();
            this.parameterText_7 = new System.Windows.Forms.ComboBox();
            this.lblParamRed7 = new System.Windows.Forms.Label();
            this.label188 = new System.Windows.Forms.Label();
            this.parameterText_8 = new System.Windows.Forms.ComboBox();
            this.lblParamRed8 = new System.Windows.Forms.Label();
            this.tableLayoutPanel21 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tableLayoutPanel21 = new System.Windows.Forms.Label();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.label193 = new System.Windows.Forms.Label();
            this.parameterText_9 = new System.Windows.Forms.ComboBox();
            this.lblParamRed9 = new System.Windows.Forms.Label();
            this.label194 = new System.Windows.Forms.Label();
            this.parameterText_10 = new System.Windows.Forms.ComboBox();
            this.lblParamRed10 = new System.Windows.Forms.Label();
            this.label195 = new System.Windows.Forms.Label();
            this.parameterText_11 = new System.Windows.Forms.ComboBox();
            this.lblParamRed11 = new System.Windows.Forms.Label();
            this.label192 = new System.Windows.Forms.Label();
            this.parameterText_12 = new System.Windows.Forms.ComboBox();
            this.lblParamRed12 = new System.Windows.Forms.Label();
            this.tableLayoutPanel22 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tableLayoutPanel22 = new System.Windows.Forms.Label();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.label197 = new System.Windows.Forms.Label();
            this.parameterText_13 = new System.Windows.Forms.ComboBox();
            this.lblParamRed13 = new System.Windows.Forms.Label();
            this.label198 = new System.Windows.Forms.Label();
            this.parameterText_14 = new System.Windows.Forms.ComboBox();
            this.lblParamRed14 = new System.Windows.Forms.Label();
            this.label199 = new System.Windows.Forms.Label();
            this.parameterText_15 = new System.Windows.Forms.ComboBox();
            this.lblParamRed15 = new System.Windows.Forms.Label();
            this.label196 = new System.Windows.Forms.Label();
            this.parameterText_16 = new System.Windows.Forms.ComboBox();
            this.lblParamRed16 = new System.Windows.Forms.Label();
            this.tableLayoutPanel23 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tableLayoutPanel23 = new System.Windows.Forms.Label();
            this.checkBox8 = new System.Windows.Forms.CheckBox();
            this.label109 = new System.Windows.Forms.Label();
            this.parameterText_17 = new System.Windows.Forms.ComboBox();
            this.lblParamRed17 = new System.Windows.Forms.Label();
            this.label110 = new System.Windows.Forms.Label();
            this.parameterText_18 = new System.Windows.Forms.ComboBox();
            this.lblParamRed18 = new System.Windows.Forms.Label();
            this.label111 = new System.Windows.Forms.Label();
            this.parameterText_19 = new System.Windows.Forms.ComboBox();
            this.lblParamRed19 = new System.Windows.Forms.Label();
            this.tableLayoutPanel25 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tableLayoutPanel25 = new System.Windows.Forms.Label();
            this.checkBox7 = new System.Windows.Forms.CheckBox();
            this.label105 = new System.Windows.Forms.Label();
            this.parameterText_20 = new System.Windows.Forms.ComboBox();
            this.lblParamRed20 = new System.Windows.Forms.Label();
            this.label106 = new System.Windows.Forms.Label();
            this.parameterText_21 = new System.Windows.Forms.ComboBox();
            this.lblParamRed21 = new System.Windows.Forms.Label();
            this.label107 = new System.Windows.Forms.Label();
            this.parameterText_22 = new System.Windows.Forms.ComboBox();
            this.lblParamRed22 = new System.Windows.Forms.Label();
            this.tableLayoutPanel27 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tableLayoutPanel27 = new System.Windows.Forms.Label();
            this.label104 = new System.Windows.Forms.Label();
            this.parameterText_23 = new System.Windows.Forms.ComboBox();
            this.lblParamRed23 = new System.Windows.Forms.Label();
            this.label96 = new System.Windows.Forms.Label();
            this.parameterText_24 = new System.Windows.Forms.ComboBox();
            this.lblParamRed24 = new System.Windows.Forms.Label();
            this.label97 = new System.Windows.Forms.Label();
            this.parameterText_25 = new System.Windows.Forms.ComboBox();
            this.lblParamRed25 = new System.Windows.Forms.Label();
            this.tableLayoutPanel28 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tableLayoutPanel28 = new System.Windows.Forms.Label();
            this.label99 = new System.Windows.Forms.Label();
            this.parameterText_26 = new System.Windows.Forms.ComboBox();
            this.lblParamRed26 = new System.Windows.Forms.Label();
            this.label98 = new System.Windows.Forms.Label();
            this.parameterText_27 = new System.Windows.Forms.ComboBox();
            this.lblParamRed27 = new System.Windows.Forms.Label();
            this.label101 = new System.Windows.Forms.Label();
            this.parameterText_28 = new System.Windows.Forms.ComboBox();
            this.lblParamRed28 = new System.Windows.Forms.Label();
            this.label100 = new System.Windows.Forms.Label();
            this.parameterText_29 = new System.Windows.Forms.ComboBox();
            this.lblParamRed29 = new System.Windows.Forms.Label();
            this.tableLayoutPanel30 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tableLayoutPanel30 = new System.Windows.Forms.Label();
            this.label103 = new System.Windows.Forms.Label();
            this.parameterText_30 = new System.Windows.Forms.ComboBox();
            this.lblParamRed30 = new System.Windows.Forms.Label();
            this.label102 = new System.Windows.Forms.Label();
            this.parameterText_31 = new System.Windows.Forms.ComboBox();
            this.lblParamRed31 = new System.Windows.Forms.Label();
            this.label214 = new System.Windows.Forms.Label();
            this.parameterText_53 = new System.Windows.Forms.ComboBox();
            this.lblParamRed53 = new System.Windows.Forms.Label();
            this.tlpParamsHighTemp = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tlpParamsHighTemp = new System.Windows.Forms.Label();
            this.checkBox5 = new System.Windows.Forms.CheckBox();
            this.label108 = new System.Windows.Forms.Label();
            this.parameterText_32 = new System.Windows.Forms.ComboBox();
            this.lblParamRed32 = new System.Windows.Forms.Label();
            this.label112 = new System.Windows.Forms.Label();
            this.parameterText_33 = new System.Windows.Forms.ComboBox();
            this.lblParamRed33 = new System.Windows.Forms.Label();
            this.label113 = new System.Windows.Forms.Label();
            this.parameterText_34 = new System.Windows.Forms.ComboBox();
            this.lblParamRed34 = new System.Windows.Forms.Label();
            this.label114 = new System.Windows.Forms.Label();
            this.parameterText_35 = new System.Windows.Forms.ComboBox();
            this.lblParamRed35 = new System.Windows.Forms.Label();
            this.label115 = new System.Windows.Forms.Label();
            this.parameterText_36 = new System.Windows.Forms.ComboBox();
            this.lblParamRed36 = new System.Windows.Forms.Label();
            this.label116 = new System.Windows.Forms.Label();
            this.parameterText_37 = new System.Windows.Forms.ComboBox();
            this.lblParamRed37 = new System.Windows.Forms.Label();
            this.tlpParamsLowTemp = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tlpParamsLowTemp = new System.Windows.Forms.Label();
            this.checkBox6 = new System.Windows.Forms.CheckBox();
            this.label120 = new System.Windows.Forms.Label();
            this.parameterText_38 = new System.Windows.Forms.ComboBox();
            this.lblParamRed38 = new System.Windows.Forms.Label();
            this.label121 = new System.Windows.Forms.Label();
            this.parameterText_39 = new System.Windows.Forms.ComboBox();
            this.lblParamRed39 = new System.Windows.Forms.Label();
            this.label122 = new System.Windows.Forms.Label();
            this.parameterText_40 = new System.Windows.Forms.ComboBox();
            this.lblParamRed40 = new System.Windows.Forms.Label();
            this.label117 = new System.Windows.Forms.Label();
            this.parameterText_41 = new System.Windows.Forms.ComboBox();
            this.lblParamRed41 = new System.Windows.Forms.Label();
            this.label118 = new System.Windows.Forms.Label();
            this.parameterText_42 = new System.Windows.Forms.ComboBox();
            this.lblParamRed42 = new System.Windows.Forms.Label();
            this.label119 = new System.Windows.Forms.Label();
            this.parameterText_43 = new System.Windows.Forms.ComboBox();
            this.lblParamRed43 = new System.Windows.Forms.Label();
            this.tableLayoutPanel24 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tableLayoutPanel24 = new System.Windows.Forms.Label();
            this.checkBox9 = new System.Windows.Forms.CheckBox();
            this.label206 = new System.Windows.Forms.Label();
            this.parameterText_44 = new System.Windows.Forms.ComboBox();
            this.lblParamRed44 = new System.Windows.Forms.Label();
            this.label207 = new System.Windows.Forms.Label();
            this.parameterText_45 = new System.Windows.Forms.ComboBox();
            this.lblParamRed45 = new System.Windows.Forms.Label();
            this.label208 = new System.Windows.Forms.Label();
            this.parameterText_46 = new System.Windows.Forms.ComboBox();
            this.lblParamRed46 = new System.Windows.Forms.Label();
            this.tableLayoutPanel26 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_tableLayoutPanel26 = new System.Windows.Forms.Label();
            this.checkBox10 = new System.Windows.Forms.CheckBox();
            this.label137 = new System.Windows.Forms.Label();
            this.parameterText_47 = new System.Windows.Forms.ComboBox();
            this.lblParamRed47 = new System.Windows.Forms.Label();
            this.label138 = new System.Windows.Forms.Label();
            this.parameterText_48 = new System.Windows.Forms.ComboBox();
            this.lblParamRed48 = new System.Windows.Forms.Label();
            this.label139 = new System.Windows.Forms.Label();
            this.parameterText_49 = new System.Windows.Forms.ComboBox();
            this.lblParamRed49 = new System.Windows.Forms.Label();
            this.label135 = new System.Windows.Forms.Label();
            this.parameterText_50 = new System.Windows.Forms.ComboBox();
            this.lblParamRed50 = new System.Windows.Forms.Label();
            this.label136 = new System.Windows.Forms.Label();
            this.parameterText_51 = new System.Windows.Forms.ComboBox();
            this.lblParamRed51 = new System.Windows.Forms.Label();
            this.label141 = new System.Windows.Forms.Label();
            this.parameterText_52 = new System.Windows.Forms.ComboBox();
            this.lblParamRed52 = new System.Windows.Forms.Label();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tbpnlSysSetting = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox34 = new System.Windows.Forms.GroupBox();
            this.lblCapAdminPwd = new System.Windows.Forms.Label();
            this.txt_AdminPwd = new System.Windows.Forms.TextBox();
            this.btnClearPwd = new System.Windows.Forms.Button();
            this.btn_ModifyPwd = new System.Windows.Forms.Button();
            this.picLock = new System.Windows.Forms.PictureBox();
            this.lblHandShake = new System.Windows.Forms.Label();
            this.chkHandShake = new System.Windows.Forms.CheckBox();
            this.txtCode = new System.Windows.Forms.TextBox();
            this.btnCreate = new System.Windows.Forms.Button();
            this.txtExcelPwd = new System.Windows.Forms.TextBox();
            this.btnExcelPwdCreate = new System.Windows.Forms.Button();
            this.textBox68 = new System.Windows.Forms.TextBox();
            this.grpbxSetting = new System.Windows.Forms.GroupBox();
            this.chkAutoClearInput = new System.Windows.Forms.CheckBox();
            this.chkIsBmsNotRepeat = new System.Windows.Forms.CheckBox();
            this.chkPackSnNoRepeat = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btn_ReadBatteryCapacity = new System.Windows.Forms.Button();
            this.textBox71 = new System.Windows.Forms.TextBox();
            this.textBox70 = new System.Windows.Forms.TextBox();
            this.textBox8 = new System.Windows.Forms.TextBox();
            this.GrpChargedischargeratio = new System.Windows.Forms.GroupBox();
            this.lblCapCorrect = new System.Windows.Forms.Label();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.button3 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.lblCapTheory = new System.Windows.Forms.Label();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.button4 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.groupBox33 = new System.Windows.Forms.GroupBox();
            this.button5 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            this.textBox7 = new System.Windows.Forms.TextBox();
            this.textBox6 = new System.Windows.Forms.TextBox();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.button11 = new System.Windows.Forms.Button();
            this.Button8 = new System.Windows.Forms.Button();
            this.groupBox19 = new System.Windows.Forms.GroupBox();
            this.lblCapCycleThreshold = new System.Windows.Forms.Label();
            this.textBox9 = new System.Windows.Forms.TextBox();
            this.button12 = new System.Windows.Forms.Button();
            this.Button13 = new System.Windows.Forms.Button();
            this.label18 = new System.Windows.Forms.Label();
            this.txtDOD1 = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.txtDOD2 = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.txtDOD3 = new System.Windows.Forms.TextBox();
            this.btnDODget = new System.Windows.Forms.Button();
            this.btnDODset = new System.Windows.Forms.Button();
            this.grpbxIP = new System.Windows.Forms.GroupBox();
            this.txtip1 = new System.Windows.Forms.TextBox();
            this.txtip2 = new System.Windows.Forms.TextBox();
            this.txtip3 = new System.Windows.Forms.TextBox();
            this.txtip4 = new System.Windows.Forms.TextBox();
            this.lblCapPort = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.btnIPwrite = new System.Windows.Forms.Button();
            this.grpCurr = new System.Windows.Forms.GroupBox();
            this.lblStartCurrent = new System.Windows.Forms.Label();
            this.cmbxStartCurrent = new System.Windows.Forms.ComboBox();
            this.btnStartCurrentRead = new System.Windows.Forms.Button();
            this.btnStartCurrentSet = new System.Windows.Forms.Button();
            this.button39 = new System.Windows.Forms.Button();
            this.grpVolt = new System.Windows.Forms.GroupBox();
            this.button36 = new System.Windows.Forms.Button();
            this.button40 = new System.Windows.Forms.Button();
            this.lblVoltCell8 = new System.Windows.Forms.Label();
            this.groupBox20 = new System.Windows.Forms.GroupBox();
            this.lblCapAddress = new System.Windows.Forms.Label();
            this.comboBox5 = new System.Windows.Forms.ComboBox();
            this.button20 = new System.Windows.Forms.Button();
            this.label125 = new System.Windows.Forms.Label();
            this.comboBox3 = new System.Windows.Forms.ComboBox();
            this.button21 = new System.Windows.Forms.Button();
            this.lblCapCellCount = new System.Windows.Forms.Label();
            this.comboBox4 = new System.Windows.Forms.ComboBox();
            this.button10 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.button41 = new System.Windows.Forms.Button();
            this.groupBox21 = new System.Windows.Forms.GroupBox();
            this.label144 = new System.Windows.Forms.Label();
            this.txtBarcode = new System.Windows.Forms.TextBox();
            this.cmbxBarcode = new System.Windows.Forms.ComboBox();
            this.button48 = new System.Windows.Forms.Button();
            this.lblPackNo = new System.Windows.Forms.Label();
            this.txtPksn = new System.Windows.Forms.TextBox();
            this.cmbxPksn = new System.Windows.Forms.ComboBox();
            this.btnPackSn = new System.Windows.Forms.Button();
            this.lblPkLength = new System.Windows.Forms.Label();
            this.groupBox22 = new System.Windows.Forms.GroupBox();
            this.cmbxInverterList = new System.Windows.Forms.ComboBox();
            this.tbPageExportHistory = new System.Windows.Forms.TabPage();
            this.lstTableNames = new System.Windows.Forms.ListBox();
            this.groupBox23 = new System.Windows.Forms.GroupBox();
            this.chkEmail = new System.Windows.Forms.CheckBox();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.lblEmailStar = new System.Windows.Forms.Label();
            this.lblCapSender = new System.Windows.Forms.Label();
            this.txtSender = new System.Windows.Forms.TextBox();
            this.lblSenderStar = new System.Windows.Forms.Label();
            this.btnExportHistory = new System.Windows.Forms.Button();
            this.btnDeletetb = new System.Windows.Forms.Button();
            this.btnDeletetb_all = new System.Windows.Forms.Button();
            this.tbpgCmd = new System.Windows.Forms.TabPage();
            this.grdRecAndSend = new System.Windows.Forms.DataGridView();
            this.panelCmd = new System.Windows.Forms.Panel();
            this.chkIsRecSendShow = new System.Windows.Forms.CheckBox();
            this.btnCmdListClear = new System.Windows.Forms.Button();
            this.btnCutImage = new System.Windows.Forms.Button();
            this.tbpgUpperSetting = new System.Windows.Forms.TabPage();
            this.groupBox24 = new System.Windows.Forms.GroupBox();
            this.lblCapUpperName = new System.Windows.Forms.Label();
            this.txtUpperName = new System.Windows.Forms.TextBox();
            this.lblCapProtocolVer = new System.Windows.Forms.Label();
            this.txtProtocolVer = new System.Windows.Forms.TextBox();
            this.lblCapStoreMax = new System.Windows.Forms.Label();
            this.txtStoreMaxInput = new System.Windows.Forms.TextBox();
            this.chkShowBmsSN = new System.Windows.Forms.CheckBox();
            this.chkShowPackSN = new System.Windows.Forms.CheckBox();
            this.chkIsShowLogo = new System.Windows.Forms.CheckBox();
            this.chkAutoConnect = new System.Windows.Forms.CheckBox();
            this.chkParamSettingShow = new System.Windows.Forms.CheckBox();
            this.chkIsCurrGroupShow = new System.Windows.Forms.CheckBox();
            this.chkIsVoltGroupShow = new System.Windows.Forms.CheckBox();
            this.chkIP = new System.Windows.Forms.CheckBox();
            this.btnUpperSettingSave = new System.Windows.Forms.Button();
            this.tbpgHelp = new System.Windows.Forms.TabPage();
            this.tbcHelp = new System.Windows.Forms.TabControl();
            this.tbpgGuide = new System.Windows.Forms.TabPage();
            this.txtGuid = new System.Windows.Forms.TextBox();
            this.tbpgHistoryVer = new System.Windows.Forms.TabPage();
            this.txtHistoryVer = new System.Windows.Forms.TextBox();
            this.picBook = new System.Windows.Forms.PictureBox();
            this.prBar = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.tableLayoutPanel31 = new System.Windows.Forms.TableLayoutPanel();
            this.pcIcon = new System.Windows.Forms.PictureBox();
            this.lblMsgContent = new System.Windows.Forms.Label();
            this.bms_SerialPort = new System.IO.Ports.SerialPort(this.components);
            this.ctxtMsp = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiRecord = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxtMspLanguage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tableLayoutPanelOut.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.grpbxSerialPort.SuspendLayout();
            this.tableLayoutPanelLeft.SuspendLayout();
            this.pnlAddress.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tab_RealTimeData.SuspendLayout();
            this.tbpnlSysInfo.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.grpSwicthControl.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tlpPackSummary.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tlpPackAlarm.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            this.pnlRowSelectedSet.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.panel18.SuspendLayout();
            this.pnlStoreRowSelectedSet.SuspendLayout();
            this.tbpnlBMStime.SuspendLayout();
            this.tabpgParamsSetting.SuspendLayout();
            this.tableLayoutPanelParamAll.SuspendLayout();
            this.tbpnlParamsAll.SuspendLayout();
            this.tableLayoutPanel19.SuspendLayout();
            this.tableLayoutPanel20.SuspendLayout();
            this.tableLayoutPanel21.SuspendLayout();
            this.tableLayoutPanel22.SuspendLayout();
            this.tableLayoutPanel23.SuspendLayout();
            this.tableLayoutPanel25.SuspendLayout();
            this.tableLayoutPanel27.SuspendLayout();
            this.tableLayoutPanel28.SuspendLayout();
            this.tableLayoutPanel30.SuspendLayout();
            this.tlpParamsHighTemp.SuspendLayout();
            this.tlpParamsLowTemp.SuspendLayout();
            this.tableLayoutPanel24.SuspendLayout();
            this.tableLayoutPanel26.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tbpnlSysSetting.SuspendLayout();
            this.groupBox34.SuspendLayout();
            this.grpbxSetting.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.GrpChargedischargeratio.SuspendLayout();
            this.groupBox33.SuspendLayout();
            this.groupBox19.SuspendLayout();
            this.grpbxIP.SuspendLayout();
            this.grpCurr.SuspendLayout();
            this.grpVolt.SuspendLayout();
            this.groupBox20.SuspendLayout();
            this.groupBox21.SuspendLayout();
            this.groupBox22.SuspendLayout();
            this.tbPageExportHistory.SuspendLayout();
            this.groupBox23.SuspendLayout();
            this.tbpgCmd.SuspendLayout();
            this.panelCmd.SuspendLayout();
            this.tbpgUpperSetting.SuspendLayout();
            this.groupBox24.SuspendLayout();
            this.tbpgHelp.SuspendLayout();
            this.tbcHelp.SuspendLayout();
            this.tbpgGuide.SuspendLayout();
            this.tbpgHistoryVer.SuspendLayout();
            this.tableLayoutPanel31.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridvwRealData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridvwStorageInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdRecAndSend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLanguage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLock)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBook)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcIcon)).BeginInit();
            this.ctxtMsp.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelOut
            // 
            this.tableLayoutPanelOut.ColumnCount = 2;
            this.tableLayoutPanelOut.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this.tableLayoutPanelOut.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelOut.RowCount = 3;
            this.tableLayoutPanelOut.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanelOut.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelOut.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelOut.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.tableLayoutPanelOut.SetColumnSpan(this.tableLayoutPanel4, 2);
            this.tableLayoutPanelOut.Controls.Add(this.tableLayoutPanelLeft, 0, 1);
            this.tableLayoutPanelOut.Controls.Add(this.tabControl1, 1, 1);
            this.tableLayoutPanelOut.Controls.Add(this.prBar, 0, 2);
            this.tableLayoutPanelOut.SetColumnSpan(this.prBar, 2);
            this.tableLayoutPanelOut.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelOut.Name = "tableLayoutPanelOut";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 4;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 49F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 446F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 106F));
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 61F));
            this.tableLayoutPanel4.Controls.Add(this.picLogo, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.grpbxSerialPort, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.picLanguage, 2, 0);
            this.tableLayoutPanel4.Controls.Add(this.timeLabel, 3, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // picLogo
            // 
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(43, 40);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // grpbxSerialPort
            // 
            this.grpbxSerialPort.Controls.Add(this.cmbPort);
            this.grpbxSerialPort.Controls.Add(this.cmbBaudRate);
            this.grpbxSerialPort.Controls.Add(this.btnOpenOrClose);
            this.grpbxSerialPort.Controls.Add(this.btnTryConnect);
            this.grpbxSerialPort.Name = "grpbxSerialPort";
            this.grpbxSerialPort.Size = new System.Drawing.Size(440, 55);
            this.grpbxSerialPort.Text = "Port";
            // 
            // cmbPort
            // 
            this.cmbPort.Location = new System.Drawing.Point(6, 20);
            this.cmbPort.Name = "cmbPort";
            this.cmbPort.Size = new System.Drawing.Size(100, 23);
            this.cmbPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // cmbBaudRate
            // 
            this.cmbBaudRate.Location = new System.Drawing.Point(112, 20);
            this.cmbBaudRate.Name = "cmbBaudRate";
            this.cmbBaudRate.Size = new System.Drawing.Size(90, 23);
            this.cmbBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaudRate.Items.AddRange(new object[] {"1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200"});
            this.cmbBaudRate.SelectedValueChanged += new System.EventHandler(this.cmbBaudRate_SelectedValueChanged);
            // 
            // btnOpenOrClose
            // 
            this.btnOpenOrClose.Location = new System.Drawing.Point(208, 20);
            this.btnOpenOrClose.Name = "btnOpenOrClose";
            this.btnOpenOrClose.Size = new System.Drawing.Size(100, 27);
            this.btnOpenOrClose.UseVisualStyleBackColor = true;
            this.btnOpenOrClose.Text = "打开串口";
            this.btnOpenOrClose.Click += new System.EventHandler(this.btnOpenCloseSerialPort_Click);
            // 
            // btnTryConnect
            // 
            this.btnTryConnect.Location = new System.Drawing.Point(314, 20);
            this.btnTryConnect.Name = "btnTryConnect";
            this.btnTryConnect.Size = new System.Drawing.Size(100, 27);
            this.btnTryConnect.UseVisualStyleBackColor = true;
            this.btnTryConnect.Text = "Connect";
            this.btnTryConnect.Click += new System.EventHandler(this.btnTryConnect_Click);
            // 
            // picLanguage
            // 
            this.picLanguage.Name = "picLanguage";
            this.picLanguage.Size = new System.Drawing.Size(32, 24);
            this.picLanguage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLanguage.Click += new System.EventHandler(this.picLanguage_Click);
            // 
            // timeLabel
            // 
            this.timeLabel.Name = "timeLabel";
            this.timeLabel.Size = new System.Drawing.Size(100, 40);
            this.timeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.timeLabel.Text = "";
            // 
            // tableLayoutPanelLeft
            // 
            this.tableLayoutPanelLeft.ColumnCount = 1;
            this.tableLayoutPanelLeft.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 156F));
            this.tableLayoutPanelLeft.RowCount = 17;
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 124F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelLeft.Controls.Add(this.pnlAddress, 0, 0);
            this.tableLayoutPanelLeft.Controls.Add(this.tableLayoutPanel6, 0, 1);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack1, 0, 2);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack2, 0, 3);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack3, 0, 4);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack4, 0, 5);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack5, 0, 6);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack6, 0, 7);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack7, 0, 8);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack8, 0, 9);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack9, 0, 10);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack10, 0, 11);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack11, 0, 12);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack12, 0, 13);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack13, 0, 14);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack14, 0, 15);
            this.tableLayoutPanelLeft.Controls.Add(this.btnPack15, 0, 16);
            this.tableLayoutPanelLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelLeft.Name = "tableLayoutPanelLeft";
            this.tableLayoutPanelLeft.AutoScroll = true;
            // 
            // pnlAddress
            // 
            this.pnlAddress.Controls.Add(this.lblAdr);
            this.pnlAddress.Controls.Add(this.txtAdr);
            this.pnlAddress.Controls.Add(this.lblCapPack);
            this.pnlAddress.Controls.Add(this.cmbCurrentPackNo);
            this.pnlAddress.Controls.Add(this.lblCapPackCount);
            this.pnlAddress.Controls.Add(this.txt_PackCount);
            this.pnlAddress.Controls.Add(this.chkPolling);
            this.pnlAddress.Controls.Add(this.cmbInterval);
            this.pnlAddress.Name = "pnlAddress";
            this.pnlAddress.Size = new System.Drawing.Size(150, 118);
            // 
            // lblAdr
            // 
            this.lblAdr.Location = new System.Drawing.Point(6, 6);
            this.lblAdr.Name = "lblAdr";
            this.lblAdr.Size = new System.Drawing.Size(40, 23);
            this.lblAdr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAdr.Text = "Adr";
            this.lblAdr.Click += new System.EventHandler(this.lblAdr_Click);
            // 
            // txtAdr
            // 
            this.txtAdr.Location = new System.Drawing.Point(52, 6);
            this.txtAdr.Name = "txtAdr";
            this.txtAdr.Size = new System.Drawing.Size(50, 23);
            this.txtAdr.ReadOnly = true;
            // 
            // lblCapPack
            // 
            this.lblCapPack.Location = new System.Drawing.Point(6, 33);
            this.lblCapPack.Name = "lblCapPack";
            this.lblCapPack.Size = new System.Drawing.Size(40, 23);
            this.lblCapPack.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapPack.Text = "Pack";
            // 
            // cmbCurrentPackNo
            // 
            this.cmbCurrentPackNo.Location = new System.Drawing.Point(52, 33);
            this.cmbCurrentPackNo.Name = "cmbCurrentPackNo";
            this.cmbCurrentPackNo.Size = new System.Drawing.Size(60, 23);
            this.cmbCurrentPackNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCurrentPackNo.Items.AddRange(new object[] {"1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15", "FF"});
            this.cmbCurrentPackNo.SelectedIndexChanged += new System.EventHandler(this.CmbCurrentPackNo_SelectedIndexChanged);
            // 
            // lblCapPackCount
            // 
            this.lblCapPackCount.Location = new System.Drawing.Point(6, 60);
            this.lblCapPackCount.Name = "lblCapPackCount";
            this.lblCapPackCount.Size = new System.Drawing.Size(40, 23);
            this.lblCapPackCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapPackCount.Text = "Count";
            // 
            // txt_PackCount
            // 
            this.txt_PackCount.Location = new System.Drawing.Point(52, 60);
            this.txt_PackCount.Name = "txt_PackCount";
            this.txt_PackCount.Size = new System.Drawing.Size(50, 23);
            this.txt_PackCount.ReadOnly = true;
            // 
            // chkPolling
            // 
            this.chkPolling.Location = new System.Drawing.Point(6, 87);
            this.chkPolling.Name = "chkPolling";
            this.chkPolling.Size = new System.Drawing.Size(58, 23);
            this.chkPolling.Text = "轮播";
            this.chkPolling.Enabled = false;
            // 
            // cmbInterval
            // 
            this.cmbInterval.Location = new System.Drawing.Point(70, 87);
            this.cmbInterval.Name = "cmbInterval";
            this.cmbInterval.Size = new System.Drawing.Size(50, 23);
            this.cmbInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInterval.Items.AddRange(new object[] {"1", "2", "3", "4", "5"});
            this.cmbInterval.SelectedIndexChanged += new System.EventHandler(this.cmbInterval_SelectedIndexChanged);
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 1;
            this.tableLayoutPanel6.RowCount = 1;
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.Size = new System.Drawing.Size(150, 6);
            // 
            // btnPack1
            // 
            this.btnPack1.Name = "btnPack1";
            this.btnPack1.Size = new System.Drawing.Size(150, 27);
            this.btnPack1.UseVisualStyleBackColor = true;
            this.btnPack1.Text = "1";
            this.btnPack1.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack2
            // 
            this.btnPack2.Name = "btnPack2";
            this.btnPack2.Size = new System.Drawing.Size(150, 27);
            this.btnPack2.UseVisualStyleBackColor = true;
            this.btnPack2.Text = "2";
            this.btnPack2.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack3
            // 
            this.btnPack3.Name = "btnPack3";
            this.btnPack3.Size = new System.Drawing.Size(150, 27);
            this.btnPack3.UseVisualStyleBackColor = true;
            this.btnPack3.Text = "3";
            this.btnPack3.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack4
            // 
            this.btnPack4.Name = "btnPack4";
            this.btnPack4.Size = new System.Drawing.Size(150, 27);
            this.btnPack4.UseVisualStyleBackColor = true;
            this.btnPack4.Text = "4";
            this.btnPack4.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack5
            // 
            this.btnPack5.Name = "btnPack5";
            this.btnPack5.Size = new System.Drawing.Size(150, 27);
            this.btnPack5.UseVisualStyleBackColor = true;
            this.btnPack5.Text = "5";
            this.btnPack5.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack6
            // 
            this.btnPack6.Name = "btnPack6";
            this.btnPack6.Size = new System.Drawing.Size(150, 27);
            this.btnPack6.UseVisualStyleBackColor = true;
            this.btnPack6.Text = "6";
            this.btnPack6.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack7
            // 
            this.btnPack7.Name = "btnPack7";
            this.btnPack7.Size = new System.Drawing.Size(150, 27);
            this.btnPack7.UseVisualStyleBackColor = true;
            this.btnPack7.Text = "7";
            this.btnPack7.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack8
            // 
            this.btnPack8.Name = "btnPack8";
            this.btnPack8.Size = new System.Drawing.Size(150, 27);
            this.btnPack8.UseVisualStyleBackColor = true;
            this.btnPack8.Text = "8";
            this.btnPack8.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack9
            // 
            this.btnPack9.Name = "btnPack9";
            this.btnPack9.Size = new System.Drawing.Size(150, 27);
            this.btnPack9.UseVisualStyleBackColor = true;
            this.btnPack9.Text = "9";
            this.btnPack9.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack10
            // 
            this.btnPack10.Name = "btnPack10";
            this.btnPack10.Size = new System.Drawing.Size(150, 27);
            this.btnPack10.UseVisualStyleBackColor = true;
            this.btnPack10.Text = "10";
            this.btnPack10.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack11
            // 
            this.btnPack11.Name = "btnPack11";
            this.btnPack11.Size = new System.Drawing.Size(150, 27);
            this.btnPack11.UseVisualStyleBackColor = true;
            this.btnPack11.Text = "11";
            this.btnPack11.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack12
            // 
            this.btnPack12.Name = "btnPack12";
            this.btnPack12.Size = new System.Drawing.Size(150, 27);
            this.btnPack12.UseVisualStyleBackColor = true;
            this.btnPack12.Text = "12";
            this.btnPack12.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack13
            // 
            this.btnPack13.Name = "btnPack13";
            this.btnPack13.Size = new System.Drawing.Size(150, 27);
            this.btnPack13.UseVisualStyleBackColor = true;
            this.btnPack13.Text = "13";
            this.btnPack13.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack14
            // 
            this.btnPack14.Name = "btnPack14";
            this.btnPack14.Size = new System.Drawing.Size(150, 27);
            this.btnPack14.UseVisualStyleBackColor = true;
            this.btnPack14.Text = "14";
            this.btnPack14.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // btnPack15
            // 
            this.btnPack15.Name = "btnPack15";
            this.btnPack15.Size = new System.Drawing.Size(150, 27);
            this.btnPack15.UseVisualStyleBackColor = true;
            this.btnPack15.Text = "15";
            this.btnPack15.Click += new System.EventHandler(this.btnPack_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tab_RealTimeData);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabpgParamsSetting);
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tbPageExportHistory);
            this.tabControl1.Controls.Add(this.tbpgCmd);
            this.tabControl1.Controls.Add(this.tbpgUpperSetting);
            this.tabControl1.Controls.Add(this.tbpgHelp);
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.ItemSize = new System.Drawing.Size(110, 30);
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tab_RealTimeData
            // 
            this.tab_RealTimeData.Controls.Add(this.tbpnlSysInfo);
            this.tab_RealTimeData.Controls.Add(this.tableLayoutPanel7);
            this.tab_RealTimeData.Controls.Add(this.grpSwicthControl);
            this.tab_RealTimeData.Controls.Add(this.tableLayoutPanel3);
            this.tab_RealTimeData.Controls.Add(this.tlpPackSummary);
            this.tab_RealTimeData.Controls.Add(this.tableLayoutPanel2);
            this.tab_RealTimeData.Controls.Add(this.tlpPackAlarm);
            this.tab_RealTimeData.Controls.Add(this.groupBox5);
            this.tab_RealTimeData.Location = new System.Drawing.Point(0, 0);
            this.tab_RealTimeData.Name = "tab_RealTimeData";
            this.tab_RealTimeData.Size = new System.Drawing.Size(1040, 586);
            this.tab_RealTimeData.Padding = new System.Windows.Forms.Padding(3);
            this.tab_RealTimeData.UseVisualStyleBackColor = true;
            this.tab_RealTimeData.Text = "首页";
            this.tab_RealTimeData.AutoScroll = true;
            // 
            // tbpnlSysInfo
            // 
            this.tbpnlSysInfo.ColumnCount = 2;
            this.tbpnlSysInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 76F));
            this.tbpnlSysInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 206F));
            this.tbpnlSysInfo.RowCount = 5;
            this.tbpnlSysInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tbpnlSysInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tbpnlSysInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tbpnlSysInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tbpnlSysInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tbpnlSysInfo.Controls.Add(this.lblVersionlbl, 0, 0);
            this.tbpnlSysInfo.Controls.Add(this.lblVersion, 1, 0);
            this.tbpnlSysInfo.Controls.Add(this.lblBarcodelbl, 0, 1);
            this.tbpnlSysInfo.Controls.Add(this.lblBarcode, 1, 1);
            this.tbpnlSysInfo.Controls.Add(this.lblMainPackSn, 0, 2);
            this.tbpnlSysInfo.Controls.Add(this.lblButtomSn, 1, 2);
            this.tbpnlSysInfo.Controls.Add(this.lblCapSmallSn, 0, 3);
            this.tbpnlSysInfo.Controls.Add(this.Label4, 1, 3);
            this.tbpnlSysInfo.Controls.Add(this.lblCapProtocol, 0, 4);
            this.tbpnlSysInfo.Controls.Add(this.textBox1, 1, 4);
            this.tbpnlSysInfo.Location = new System.Drawing.Point(6, 6);
            this.tbpnlSysInfo.Name = "tbpnlSysInfo";
            this.tbpnlSysInfo.Size = new System.Drawing.Size(282, 145);
            this.tbpnlSysInfo.Paint += new System.Windows.Forms.PaintEventHandler(this.tbpnlSysInfo_Paint);
            // 
            // lblVersionlbl
            // 
            this.lblVersionlbl.Name = "lblVersionlbl";
            this.lblVersionlbl.Size = new System.Drawing.Size(70, 23);
            this.lblVersionlbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblVersionlbl.Text = "Version:";
            // 
            // lblVersion
            // 
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(200, 23);
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblVersion.Text = "";
            this.lblVersion.DoubleClick += new System.EventHandler(this.lblVersion_DoubleClick);
            // 
            // lblBarcodelbl
            // 
            this.lblBarcodelbl.Name = "lblBarcodelbl";
            this.lblBarcodelbl.Size = new System.Drawing.Size(70, 23);
            this.lblBarcodelbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBarcodelbl.Text = "BMS S/N:";
            // 
            // lblBarcode
            // 
            this.lblBarcode.Name = "lblBarcode";
            this.lblBarcode.Size = new System.Drawing.Size(200, 23);
            this.lblBarcode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBarcode.Text = "";
            this.lblBarcode.DoubleClick += new System.EventHandler(this.lblBarcode_DoubleClick);
            // 
            // lblMainPackSn
            // 
            this.lblMainPackSn.Name = "lblMainPackSn";
            this.lblMainPackSn.Size = new System.Drawing.Size(70, 23);
            this.lblMainPackSn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMainPackSn.Text = "Pack S/N:";
            // 
            // lblButtomSn
            // 
            this.lblButtomSn.Name = "lblButtomSn";
            this.lblButtomSn.Size = new System.Drawing.Size(200, 23);
            this.lblButtomSn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblButtomSn.Text = "";
            this.lblButtomSn.DoubleClick += new System.EventHandler(this.lblButtomSn_DoubleClick);
            // 
            // lblCapSmallSn
            // 
            this.lblCapSmallSn.Name = "lblCapSmallSn";
            this.lblCapSmallSn.Size = new System.Drawing.Size(70, 23);
            this.lblCapSmallSn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapSmallSn.Text = "主机编码";
            // 
            // Label4
            // 
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(200, 23);
            this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Label4.Text = "";
            // 
            // lblCapProtocol
            // 
            this.lblCapProtocol.Name = "lblCapProtocol";
            this.lblCapProtocol.Size = new System.Drawing.Size(70, 23);
            this.lblCapProtocol.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapProtocol.Text = "Protocol";
            // 
            // textBox1
            // 
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(200, 23);
            this.textBox1.ReadOnly = true;
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 4;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 49F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 56F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 61F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 61F));
            this.tableLayoutPanel7.RowCount = 2;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel7.Controls.Add(this.lblChar, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.lblDisChar, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.lblCharMos, 2, 0);
            this.tableLayoutPanel7.Controls.Add(this.lblDisCharMos, 3, 0);
            this.tableLayoutPanel7.Controls.Add(this.lblFully, 0, 1);
            this.tableLayoutPanel7.Controls.Add(this.lblHeater, 1, 1);
            this.tableLayoutPanel7.Controls.Add(this.lblAcin, 2, 1);
            this.tableLayoutPanel7.Controls.Add(this.lblLimit, 3, 1);
            this.tableLayoutPanel7.Location = new System.Drawing.Point(294, 6);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.Size = new System.Drawing.Size(227, 58);
            // 
            // lblChar
            // 
            this.lblChar.Name = "lblChar";
            this.lblChar.Size = new System.Drawing.Size(34, 23);
            this.lblChar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblChar.Text = "充电";
            // 
            // lblDisChar
            // 
            this.lblDisChar.Name = "lblDisChar";
            this.lblDisChar.Size = new System.Drawing.Size(34, 23);
            this.lblDisChar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDisChar.Text = "放电";
            // 
            // lblCharMos
            // 
            this.lblCharMos.Name = "lblCharMos";
            this.lblCharMos.Size = new System.Drawing.Size(55, 23);
            this.lblCharMos.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCharMos.Text = "充电MOS";
            // 
            // lblDisCharMos
            // 
            this.lblDisCharMos.Name = "lblDisCharMos";
            this.lblDisCharMos.Size = new System.Drawing.Size(55, 23);
            this.lblDisCharMos.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDisCharMos.Text = "放电MOS";
            // 
            // lblFully
            // 
            this.lblFully.Name = "lblFully";
            this.lblFully.Size = new System.Drawing.Size(43, 23);
            this.lblFully.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFully.Text = "Fully";
            // 
            // lblHeater
            // 
            this.lblHeater.Name = "lblHeater";
            this.lblHeater.Size = new System.Drawing.Size(50, 23);
            this.lblHeater.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHeater.Text = "Heater";
            // 
            // lblAcin
            // 
            this.lblAcin.Name = "lblAcin";
            this.lblAcin.Size = new System.Drawing.Size(36, 23);
            this.lblAcin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAcin.Text = "ACIN";
            // 
            // lblLimit
            // 
            this.lblLimit.Name = "lblLimit";
            this.lblLimit.Size = new System.Drawing.Size(34, 23);
            this.lblLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblLimit.Text = "限流";
            // 
            // grpSwicthControl
            // 
            this.grpSwicthControl.Controls.Add(this.lblCapCharMos);
            this.grpSwicthControl.Controls.Add(this.btnCharMos);
            this.grpSwicthControl.Controls.Add(this.lblCapDisCharMos);
            this.grpSwicthControl.Controls.Add(this.btnDisCharMos);
            this.grpSwicthControl.Controls.Add(this.lblCapAudioAlarm);
            this.grpSwicthControl.Controls.Add(this.btnAudioAlarm);
            this.grpSwicthControl.Controls.Add(this.lblCapLightAlarm);
            this.grpSwicthControl.Controls.Add(this.btnLightAlarm);
            this.grpSwicthControl.Controls.Add(this.label166);
            this.grpSwicthControl.Controls.Add(this.btnLimit);
            this.grpSwicthControl.Controls.Add(this.btnSleep);
            this.grpSwicthControl.Location = new System.Drawing.Point(527, 6);
            this.grpSwicthControl.Name = "grpSwicthControl";
            this.grpSwicthControl.Size = new System.Drawing.Size(200, 210);
            this.grpSwicthControl.Text = "Switch";
            // 
            // lblCapCharMos
            // 
            this.lblCapCharMos.Location = new System.Drawing.Point(6, 20);
            this.lblCapCharMos.Name = "lblCapCharMos";
            this.lblCapCharMos.Size = new System.Drawing.Size(80, 23);
            this.lblCapCharMos.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapCharMos.Text = "充电MOS";
            // 
            // btnCharMos
            // 
            this.btnCharMos.Location = new System.Drawing.Point(92, 20);
            this.btnCharMos.Name = "btnCharMos";
            this.btnCharMos.Size = new System.Drawing.Size(75, 27);
            this.btnCharMos.UseVisualStyleBackColor = true;
            this.btnCharMos.Text = "打开";
            this.btnCharMos.Click += new System.EventHandler(this.btnCharMos_Click);
            // 
            // lblCapDisCharMos
            // 
            this.lblCapDisCharMos.Location = new System.Drawing.Point(6, 51);
            this.lblCapDisCharMos.Name = "lblCapDisCharMos";
            this.lblCapDisCharMos.Size = new System.Drawing.Size(80, 23);
            this.lblCapDisCharMos.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapDisCharMos.Text = "放电MOS";
            // 
            // btnDisCharMos
            // 
            this.btnDisCharMos.Location = new System.Drawing.Point(92, 51);
            this.btnDisCharMos.Name = "btnDisCharMos";
            this.btnDisCharMos.Size = new System.Drawing.Size(75, 27);
            this.btnDisCharMos.UseVisualStyleBackColor = true;
            this.btnDisCharMos.Text = "打开";
            this.btnDisCharMos.Click += new System.EventHandler(this.btnDisCharMos_Click);
            // 
            // lblCapAudioAlarm
            // 
            this.lblCapAudioAlarm.Location = new System.Drawing.Point(6, 82);
            this.lblCapAudioAlarm.Name = "lblCapAudioAlarm";
            this.lblCapAudioAlarm.Size = new System.Drawing.Size(80, 23);
            this.lblCapAudioAlarm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapAudioAlarm.Text = "音频报警";
            // 
            // btnAudioAlarm
            // 
            this.btnAudioAlarm.Location = new System.Drawing.Point(92, 82);
            this.btnAudioAlarm.Name = "btnAudioAlarm";
            this.btnAudioAlarm.Size = new System.Drawing.Size(75, 27);
            this.btnAudioAlarm.UseVisualStyleBackColor = true;
            this.btnAudioAlarm.Text = "打开";
            this.btnAudioAlarm.Click += new System.EventHandler(this.btnAudioAlarm_Click);
            // 
            // lblCapLightAlarm
            // 
            this.lblCapLightAlarm.Location = new System.Drawing.Point(6, 113);
            this.lblCapLightAlarm.Name = "lblCapLightAlarm";
            this.lblCapLightAlarm.Size = new System.Drawing.Size(80, 23);
            this.lblCapLightAlarm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapLightAlarm.Text = "灯光报警";
            // 
            // btnLightAlarm
            // 
            this.btnLightAlarm.Location = new System.Drawing.Point(92, 113);
            this.btnLightAlarm.Name = "btnLightAlarm";
            this.btnLightAlarm.Size = new System.Drawing.Size(75, 27);
            this.btnLightAlarm.UseVisualStyleBackColor = true;
            this.btnLightAlarm.Text = "打开";
            this.btnLightAlarm.Click += new System.EventHandler(this.btnLightAlarm_Click);
            // 
            // label166
            // 
            this.label166.Location = new System.Drawing.Point(6, 144);
            this.label166.Name = "label166";
            this.label166.Size = new System.Drawing.Size(80, 23);
            this.label166.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label166.Text = "限流";
            // 
            // btnLimit
            // 
            this.btnLimit.Location = new System.Drawing.Point(92, 144);
            this.btnLimit.Name = "btnLimit";
            this.btnLimit.Size = new System.Drawing.Size(75, 27);
            this.btnLimit.UseVisualStyleBackColor = true;
            this.btnLimit.Text = "打开";
            this.btnLimit.Click += new System.EventHandler(this.btnLimit_Click);
            // 
            // btnSleep
            // 
            this.btnSleep.Location = new System.Drawing.Point(6, 175);
            this.btnSleep.Name = "btnSleep";
            this.btnSleep.Size = new System.Drawing.Size(75, 27);
            this.btnSleep.UseVisualStyleBackColor = true;
            this.btnSleep.Text = "Sleep";
            this.btnSleep.Click += new System.EventHandler(this.btnSleep_Click);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 8;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 66F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 66F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 66F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 66F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel3.RowCount = 6;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox1, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance1, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox2, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance2, 3, 0);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox3, 4, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance3, 5, 0);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox4, 6, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance4, 7, 0);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox5, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance5, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox6, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance6, 3, 1);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox7, 4, 1);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance7, 5, 1);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox8, 6, 1);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance8, 7, 1);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox9, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance9, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox10, 2, 2);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance10, 3, 2);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox11, 4, 2);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance11, 5, 2);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox12, 6, 2);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance12, 7, 2);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox13, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance13, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox14, 2, 3);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance14, 3, 3);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox15, 4, 3);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance15, 5, 3);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox16, 6, 3);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance16, 7, 3);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox17, 0, 4);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance17, 1, 4);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox18, 2, 4);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance18, 3, 4);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox19, 4, 4);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance19, 5, 4);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox20, 6, 4);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance20, 7, 4);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox21, 0, 5);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance21, 1, 5);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox22, 2, 5);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance22, 3, 5);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox23, 4, 5);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance23, 5, 5);
            this.tableLayoutPanel3.Controls.Add(this.cell_TextBox24, 6, 5);
            this.tableLayoutPanel3.Controls.Add(this.lblBalance24, 7, 5);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(6, 220);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.Size = new System.Drawing.Size(384, 174);
            // 
            // cell_TextBox1
            // 
            this.cell_TextBox1.Name = "cell_TextBox1";
            this.cell_TextBox1.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox1.ReadOnly = true;
            // 
            // lblBalance1
            // 
            this.lblBalance1.Name = "lblBalance1";
            this.lblBalance1.Size = new System.Drawing.Size(24, 23);
            this.lblBalance1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance1.Text = "关";
            // 
            // cell_TextBox2
            // 
            this.cell_TextBox2.Name = "cell_TextBox2";
            this.cell_TextBox2.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox2.ReadOnly = true;
            // 
            // lblBalance2
            // 
            this.lblBalance2.Name = "lblBalance2";
            this.lblBalance2.Size = new System.Drawing.Size(24, 23);
            this.lblBalance2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance2.Text = "关";
            // 
            // cell_TextBox3
            // 
            this.cell_TextBox3.Name = "cell_TextBox3";
            this.cell_TextBox3.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox3.ReadOnly = true;
            // 
            // lblBalance3
            // 
            this.lblBalance3.Name = "lblBalance3";
            this.lblBalance3.Size = new System.Drawing.Size(24, 23);
            this.lblBalance3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance3.Text = "关";
            // 
            // cell_TextBox4
            // 
            this.cell_TextBox4.Name = "cell_TextBox4";
            this.cell_TextBox4.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox4.ReadOnly = true;
            // 
            // lblBalance4
            // 
            this.lblBalance4.Name = "lblBalance4";
            this.lblBalance4.Size = new System.Drawing.Size(24, 23);
            this.lblBalance4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance4.Text = "关";
            // 
            // cell_TextBox5
            // 
            this.cell_TextBox5.Name = "cell_TextBox5";
            this.cell_TextBox5.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox5.ReadOnly = true;
            // 
            // lblBalance5
            // 
            this.lblBalance5.Name = "lblBalance5";
            this.lblBalance5.Size = new System.Drawing.Size(24, 23);
            this.lblBalance5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance5.Text = "关";
            // 
            // cell_TextBox6
            // 
            this.cell_TextBox6.Name = "cell_TextBox6";
            this.cell_TextBox6.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox6.ReadOnly = true;
            // 
            // lblBalance6
            // 
            this.lblBalance6.Name = "lblBalance6";
            this.lblBalance6.Size = new System.Drawing.Size(24, 23);
            this.lblBalance6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance6.Text = "关";
            // 
            // cell_TextBox7
            // 
            this.cell_TextBox7.Name = "cell_TextBox7";
            this.cell_TextBox7.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox7.ReadOnly = true;
            // 
            // lblBalance7
            // 
            this.lblBalance7.Name = "lblBalance7";
            this.lblBalance7.Size = new System.Drawing.Size(24, 23);
            this.lblBalance7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance7.Text = "关";
            // 
            // cell_TextBox8
            // 
            this.cell_TextBox8.Name = "cell_TextBox8";
            this.cell_TextBox8.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox8.ReadOnly = true;
            // 
            // lblBalance8
            // 
            this.lblBalance8.Name = "lblBalance8";
            this.lblBalance8.Size = new System.Drawing.Size(24, 23);
            this.lblBalance8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance8.Text = "关";
            // 
            // cell_TextBox9
            // 
            this.cell_TextBox9.Name = "cell_TextBox9";
            this.cell_TextBox9.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox9.ReadOnly = true;
            // 
            // lblBalance9
            // 
            this.lblBalance9.Name = "lblBalance9";
            this.lblBalance9.Size = new System.Drawing.Size(24, 23);
            this.lblBalance9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance9.Text = "关";
            // 
            // cell_TextBox10
            // 
            this.cell_TextBox10.Name = "cell_TextBox10";
            this.cell_TextBox10.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox10.ReadOnly = true;
            // 
            // lblBalance10
            // 
            this.lblBalance10.Name = "lblBalance10";
            this.lblBalance10.Size = new System.Drawing.Size(24, 23);
            this.lblBalance10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance10.Text = "关";
            // 
            // cell_TextBox11
            // 
            this.cell_TextBox11.Name = "cell_TextBox11";
            this.cell_TextBox11.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox11.ReadOnly = true;
            // 
            // lblBalance11
            // 
            this.lblBalance11.Name = "lblBalance11";
            this.lblBalance11.Size = new System.Drawing.Size(24, 23);
            this.lblBalance11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance11.Text = "关";
            // 
            // cell_TextBox12
            // 
            this.cell_TextBox12.Name = "cell_TextBox12";
            this.cell_TextBox12.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox12.ReadOnly = true;
            // 
            // lblBalance12
            // 
            this.lblBalance12.Name = "lblBalance12";
            this.lblBalance12.Size = new System.Drawing.Size(24, 23);
            this.lblBalance12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance12.Text = "关";
            // 
            // cell_TextBox13
            // 
            this.cell_TextBox13.Name = "cell_TextBox13";
            this.cell_TextBox13.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox13.ReadOnly = true;
            // 
            // lblBalance13
            // 
            this.lblBalance13.Name = "lblBalance13";
            this.lblBalance13.Size = new System.Drawing.Size(24, 23);
            this.lblBalance13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance13.Text = "关";
            // 
            // cell_TextBox14
            // 
            this.cell_TextBox14.Name = "cell_TextBox14";
            this.cell_TextBox14.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox14.ReadOnly = true;
            // 
            // lblBalance14
            // 
            this.lblBalance14.Name = "lblBalance14";
            this.lblBalance14.Size = new System.Drawing.Size(24, 23);
            this.lblBalance14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance14.Text = "关";
            // 
            // cell_TextBox15
            // 
            this.cell_TextBox15.Name = "cell_TextBox15";
            this.cell_TextBox15.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox15.ReadOnly = true;
            // 
            // lblBalance15
            // 
            this.lblBalance15.Name = "lblBalance15";
            this.lblBalance15.Size = new System.Drawing.Size(24, 23);
            this.lblBalance15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance15.Text = "关";
            // 
            // cell_TextBox16
            // 
            this.cell_TextBox16.Name = "cell_TextBox16";
            this.cell_TextBox16.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox16.ReadOnly = true;
            // 
            // lblBalance16
            // 
            this.lblBalance16.Name = "lblBalance16";
            this.lblBalance16.Size = new System.Drawing.Size(24, 23);
            this.lblBalance16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance16.Text = "关";
            // 
            // cell_TextBox17
            // 
            this.cell_TextBox17.Name = "cell_TextBox17";
            this.cell_TextBox17.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox17.ReadOnly = true;
            // 
            // lblBalance17
            // 
            this.lblBalance17.Name = "lblBalance17";
            this.lblBalance17.Size = new System.Drawing.Size(24, 23);
            this.lblBalance17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance17.Text = "关";
            // 
            // cell_TextBox18
            // 
            this.cell_TextBox18.Name = "cell_TextBox18";
            this.cell_TextBox18.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox18.ReadOnly = true;
            // 
            // lblBalance18
            // 
            this.lblBalance18.Name = "lblBalance18";
            this.lblBalance18.Size = new System.Drawing.Size(24, 23);
            this.lblBalance18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance18.Text = "关";
            // 
            // cell_TextBox19
            // 
            this.cell_TextBox19.Name = "cell_TextBox19";
            this.cell_TextBox19.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox19.ReadOnly = true;
            // 
            // lblBalance19
            // 
            this.lblBalance19.Name = "lblBalance19";
            this.lblBalance19.Size = new System.Drawing.Size(24, 23);
            this.lblBalance19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance19.Text = "关";
            // 
            // cell_TextBox20
            // 
            this.cell_TextBox20.Name = "cell_TextBox20";
            this.cell_TextBox20.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox20.ReadOnly = true;
            // 
            // lblBalance20
            // 
            this.lblBalance20.Name = "lblBalance20";
            this.lblBalance20.Size = new System.Drawing.Size(24, 23);
            this.lblBalance20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance20.Text = "关";
            // 
            // cell_TextBox21
            // 
            this.cell_TextBox21.Name = "cell_TextBox21";
            this.cell_TextBox21.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox21.ReadOnly = true;
            // 
            // lblBalance21
            // 
            this.lblBalance21.Name = "lblBalance21";
            this.lblBalance21.Size = new System.Drawing.Size(24, 23);
            this.lblBalance21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance21.Text = "关";
            // 
            // cell_TextBox22
            // 
            this.cell_TextBox22.Name = "cell_TextBox22";
            this.cell_TextBox22.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox22.ReadOnly = true;
            // 
            // lblBalance22
            // 
            this.lblBalance22.Name = "lblBalance22";
            this.lblBalance22.Size = new System.Drawing.Size(24, 23);
            this.lblBalance22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance22.Text = "关";
            // 
            // cell_TextBox23
            // 
            this.cell_TextBox23.Name = "cell_TextBox23";
            this.cell_TextBox23.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox23.ReadOnly = true;
            // 
            // lblBalance23
            // 
            this.lblBalance23.Name = "lblBalance23";
            this.lblBalance23.Size = new System.Drawing.Size(24, 23);
            this.lblBalance23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance23.Text = "关";
            // 
            // cell_TextBox24
            // 
            this.cell_TextBox24.Name = "cell_TextBox24";
            this.cell_TextBox24.Size = new System.Drawing.Size(60, 23);
            this.cell_TextBox24.ReadOnly = true;
            // 
            // lblBalance24
            // 
            this.lblBalance24.Name = "lblBalance24";
            this.lblBalance24.Size = new System.Drawing.Size(24, 23);
            this.lblBalance24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBalance24.Text = "关";
            // 
            // tlpPackSummary
            // 
            this.tlpPackSummary.ColumnCount = 4;
            this.tlpPackSummary.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 116F));
            this.tlpPackSummary.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 96F));
            this.tlpPackSummary.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 116F));
            this.tlpPackSummary.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 96F));
            this.tlpPackSummary.RowCount = 7;
            this.tlpPackSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpPackSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpPackSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpPackSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpPackSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpPackSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpPackSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpPackSummary.Controls.Add(this.label49, 0, 0);
            this.tlpPackSummary.Controls.Add(this.txtVolt, 1, 0);
            this.tlpPackSummary.Controls.Add(this.label50, 2, 0);
            this.tlpPackSummary.Controls.Add(this.txtCurrent, 3, 0);
            this.tlpPackSummary.Controls.Add(this.label51, 0, 1);
            this.tlpPackSummary.Controls.Add(this.txtRemain, 1, 1);
            this.tlpPackSummary.Controls.Add(this.label52, 2, 1);
            this.tlpPackSummary.Controls.Add(this.txtFull, 3, 1);
            this.tlpPackSummary.Controls.Add(this.label53, 0, 2);
            this.tlpPackSummary.Controls.Add(this.txtSoc, 1, 2);
            this.tlpPackSummary.Controls.Add(this.lblCapSoh, 2, 2);
            this.tlpPackSummary.Controls.Add(this.txtSoh, 3, 2);
            this.tlpPackSummary.Controls.Add(this.lblCapCycle, 0, 3);
            this.tlpPackSummary.Controls.Add(this.txtCycle, 1, 3);
            this.tlpPackSummary.Controls.Add(this.lblCapMaxVolt, 2, 3);
            this.tlpPackSummary.Controls.Add(this.textBox14, 3, 3);
            this.tlpPackSummary.Controls.Add(this.lblMaxVolCellNo, 0, 4);
            this.tlpPackSummary.Controls.Add(this.lblCapMaxSpacer, 1, 4);
            this.tlpPackSummary.Controls.Add(this.lblCapMinVolt, 2, 4);
            this.tlpPackSummary.Controls.Add(this.textBox23, 3, 4);
            this.tlpPackSummary.Controls.Add(this.lblMinVolCellNo, 0, 5);
            this.tlpPackSummary.Controls.Add(this.lblCapMinSpacer, 1, 5);
            this.tlpPackSummary.Controls.Add(this.lblCapVoltDiff, 2, 5);
            this.tlpPackSummary.Controls.Add(this.txtVoltDiff, 3, 5);
            this.tlpPackSummary.Controls.Add(this.label10, 0, 6);
            this.tlpPackSummary.Controls.Add(this.textBox4, 1, 6);
            this.tlpPackSummary.Controls.Add(this.label11, 2, 6);
            this.tlpPackSummary.Controls.Add(this.textBox5, 3, 6);
            this.tlpPackSummary.Location = new System.Drawing.Point(396, 220);
            this.tlpPackSummary.Name = "tlpPackSummary";
            this.tlpPackSummary.Size = new System.Drawing.Size(424, 203);
            // 
            // label49
            // 
            this.label49.Name = "label49";
            this.label49.Size = new System.Drawing.Size(110, 23);
            this.label49.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label49.Text = "总电压(V)";
            this.label49.Tag = "124";
            this.label49.Click += new System.EventHandler(this.label49_Click);
            // 
            // txtVolt
            // 
            this.txtVolt.Name = "txtVolt";
            this.txtVolt.Size = new System.Drawing.Size(90, 23);
            this.txtVolt.ReadOnly = true;
            // 
            // label50
            // 
            this.label50.Name = "label50";
            this.label50.Size = new System.Drawing.Size(110, 23);
            this.label50.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label50.Text = "电流(A)";
            this.label50.Tag = "125";
            this.label50.Click += new System.EventHandler(this.label50_Click);
            // 
            // txtCurrent
            // 
            this.txtCurrent.Name = "txtCurrent";
            this.txtCurrent.Size = new System.Drawing.Size(90, 23);
            this.txtCurrent.ReadOnly = true;
            // 
            // label51
            // 
            this.label51.Name = "label51";
            this.label51.Size = new System.Drawing.Size(110, 23);
            this.label51.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label51.Text = "剩余容量(AH)";
            this.label51.Tag = "126";
            this.label51.Click += new System.EventHandler(this.label51_Click);
            // 
            // txtRemain
            // 
            this.txtRemain.Name = "txtRemain";
            this.txtRemain.Size = new System.Drawing.Size(90, 23);
            this.txtRemain.ReadOnly = true;
            // 
            // label52
            // 
            this.label52.Name = "label52";
            this.label52.Size = new System.Drawing.Size(110, 23);
            this.label52.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label52.Text = "满充容量(AH)";
            this.label52.Tag = "127";
            this.label52.Click += new System.EventHandler(this.label52_Click);
            // 
            // txtFull
            // 
            this.txtFull.Name = "txtFull";
            this.txtFull.Size = new System.Drawing.Size(90, 23);
            this.txtFull.ReadOnly = true;
            // 
            // label53
            // 
            this.label53.Name = "label53";
            this.label53.Size = new System.Drawing.Size(110, 23);
            this.label53.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label53.Text = "SOC";
            this.label53.Click += new System.EventHandler(this.label53_Click);
            // 
            // txtSoc
            // 
            this.txtSoc.Name = "txtSoc";
            this.txtSoc.Size = new System.Drawing.Size(90, 23);
            this.txtSoc.ReadOnly = true;
            // 
            // lblCapSoh
            // 
            this.lblCapSoh.Name = "lblCapSoh";
            this.lblCapSoh.Size = new System.Drawing.Size(110, 23);
            this.lblCapSoh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapSoh.Text = "SOH";
            // 
            // txtSoh
            // 
            this.txtSoh.Name = "txtSoh";
            this.txtSoh.Size = new System.Drawing.Size(90, 23);
            this.txtSoh.ReadOnly = true;
            // 
            // lblCapCycle
            // 
            this.lblCapCycle.Name = "lblCapCycle";
            this.lblCapCycle.Size = new System.Drawing.Size(110, 23);
            this.lblCapCycle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapCycle.Text = "Cycle";
            // 
            // txtCycle
            // 
            this.txtCycle.Name = "txtCycle";
            this.txtCycle.Size = new System.Drawing.Size(90, 23);
            this.txtCycle.ReadOnly = true;
            // 
            // lblCapMaxVolt
            // 
            this.lblCapMaxVolt.Name = "lblCapMaxVolt";
            this.lblCapMaxVolt.Size = new System.Drawing.Size(110, 23);
            this.lblCapMaxVolt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapMaxVolt.Text = "最高电压";
            this.lblCapMaxVolt.Tag = "133";
            // 
            // textBox14
            // 
            this.textBox14.Name = "textBox14";
            this.textBox14.Size = new System.Drawing.Size(90, 23);
            this.textBox14.ReadOnly = true;
            // 
            // lblMaxVolCellNo
            // 
            this.lblMaxVolCellNo.Name = "lblMaxVolCellNo";
            this.lblMaxVolCellNo.Size = new System.Drawing.Size(40, 23);
            this.lblMaxVolCellNo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMaxVolCellNo.Text = "";
            this.lblMaxVolCellNo.Click += new System.EventHandler(this.lblMaxVolCellNo_Click);
            // 
            // lblCapMaxSpacer
            // 
            this.lblCapMaxSpacer.Name = "lblCapMaxSpacer";
            this.lblCapMaxSpacer.Size = new System.Drawing.Size(10, 23);
            this.lblCapMaxSpacer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapMaxSpacer.Text = "";
            // 
            // lblCapMinVolt
            // 
            this.lblCapMinVolt.Name = "lblCapMinVolt";
            this.lblCapMinVolt.Size = new System.Drawing.Size(110, 23);
            this.lblCapMinVolt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapMinVolt.Text = "最低电压";
            this.lblCapMinVolt.Tag = "134";
            // 
            // textBox23
            // 
            this.textBox23.Name = "textBox23";
            this.textBox23.Size = new System.Drawing.Size(90, 23);
            this.textBox23.ReadOnly = true;
            // 
            // lblMinVolCellNo
            // 
            this.lblMinVolCellNo.Name = "lblMinVolCellNo";
            this.lblMinVolCellNo.Size = new System.Drawing.Size(40, 23);
            this.lblMinVolCellNo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMinVolCellNo.Text = "";
            // 
            // lblCapMinSpacer
            // 
            this.lblCapMinSpacer.Name = "lblCapMinSpacer";
            this.lblCapMinSpacer.Size = new System.Drawing.Size(10, 23);
            this.lblCapMinSpacer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapMinSpacer.Text = "";
            // 
            // lblCapVoltDiff
            // 
            this.lblCapVoltDiff.Name = "lblCapVoltDiff";
            this.lblCapVoltDiff.Size = new System.Drawing.Size(110, 23);
            this.lblCapVoltDiff.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapVoltDiff.Text = "压差";
            // 
            // txtVoltDiff
            // 
            this.txtVoltDiff.Name = "txtVoltDiff";
            this.txtVoltDiff.Size = new System.Drawing.Size(90, 23);
            this.txtVoltDiff.ReadOnly = true;
            // 
            // label10
            // 
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(110, 23);
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label10.Text = "Vbat";
            this.label10.Click += new System.EventHandler(this.label10_Click);
            // 
            // textBox4
            // 
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(90, 23);
            this.textBox4.ReadOnly = true;
            // 
            // label11
            // 
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(110, 23);
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label11.Text = "Secondary current";
            this.label11.Click += new System.EventHandler(this.label11_Click);
            // 
            // textBox5
            // 
            this.textBox5.Name = "textBox5";
            this.textBox5.Size = new System.Drawing.Size(90, 23);
            this.textBox5.ReadOnly = true;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 8;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Location = new System.Drawing.Point(6, 427);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.Size = new System.Drawing.Size(660, 60);
            this.tableLayoutPanel2.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanel2_Paint);
            // 
            // tlpPackAlarm
            // 
            this.tlpPackAlarm.ColumnCount = 2;
            this.tlpPackAlarm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 66F));
            this.tlpPackAlarm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 306F));
            this.tlpPackAlarm.RowCount = 3;
            this.tlpPackAlarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpPackAlarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpPackAlarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpPackAlarm.Controls.Add(this.lblCapWarning, 0, 0);
            this.tlpPackAlarm.Controls.Add(this.txtWarnig, 1, 0);
            this.tlpPackAlarm.Controls.Add(this.lblCapProtect, 0, 1);
            this.tlpPackAlarm.Controls.Add(this.txtProtected, 1, 1);
            this.tlpPackAlarm.Controls.Add(this.lblCapFault, 0, 2);
            this.tlpPackAlarm.Controls.Add(this.txtFault, 1, 2);
            this.tlpPackAlarm.Location = new System.Drawing.Point(6, 606);
            this.tlpPackAlarm.Name = "tlpPackAlarm";
            this.tlpPackAlarm.Size = new System.Drawing.Size(372, 87);
            // 
            // lblCapWarning
            // 
            this.lblCapWarning.Name = "lblCapWarning";
            this.lblCapWarning.Size = new System.Drawing.Size(60, 23);
            this.lblCapWarning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapWarning.Text = "告警";
            this.lblCapWarning.Tag = "131";
            // 
            // txtWarnig
            // 
            this.txtWarnig.Name = "txtWarnig";
            this.txtWarnig.Size = new System.Drawing.Size(300, 23);
            this.txtWarnig.ReadOnly = true;
            // 
            // lblCapProtect
            // 
            this.lblCapProtect.Name = "lblCapProtect";
            this.lblCapProtect.Size = new System.Drawing.Size(60, 23);
            this.lblCapProtect.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapProtect.Text = "保护";
            this.lblCapProtect.Tag = "128";
            // 
            // txtProtected
            // 
            this.txtProtected.Name = "txtProtected";
            this.txtProtected.Size = new System.Drawing.Size(300, 23);
            this.txtProtected.ReadOnly = true;
            // 
            // lblCapFault
            // 
            this.lblCapFault.Name = "lblCapFault";
            this.lblCapFault.Size = new System.Drawing.Size(60, 23);
            this.lblCapFault.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapFault.Text = "故障";
            this.lblCapFault.Tag = "130";
            // 
            // txtFault
            // 
            this.txtFault.Name = "txtFault";
            this.txtFault.Size = new System.Drawing.Size(300, 23);
            this.txtFault.ReadOnly = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.rdo0);
            this.groupBox5.Controls.Add(this.rdo1);
            this.groupBox5.Controls.Add(this.rdo2);
            this.groupBox5.Controls.Add(this.rdo3);
            this.groupBox5.Controls.Add(this.rdo4);
            this.groupBox5.Location = new System.Drawing.Point(384, 491);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(200, 78);
            this.groupBox5.Text = "Ptype";
            this.groupBox5.Visible = false;
            // 
            // rdo0
            // 
            this.rdo0.Location = new System.Drawing.Point(6, 20);
            this.rdo0.Name = "rdo0";
            this.rdo0.Size = new System.Drawing.Size(39, 23);
            this.rdo0.Text = "0";
            // 
            // rdo1
            // 
            this.rdo1.Location = new System.Drawing.Point(51, 20);
            this.rdo1.Name = "rdo1";
            this.rdo1.Size = new System.Drawing.Size(39, 23);
            this.rdo1.Text = "1";
            // 
            // rdo2
            // 
            this.rdo2.Location = new System.Drawing.Point(96, 20);
            this.rdo2.Name = "rdo2";
            this.rdo2.Size = new System.Drawing.Size(39, 23);
            this.rdo2.Text = "2";
            // 
            // rdo3
            // 
            this.rdo3.Location = new System.Drawing.Point(141, 20);
            this.rdo3.Name = "rdo3";
            this.rdo3.Size = new System.Drawing.Size(39, 23);
            this.rdo3.Text = "3";
            // 
            // rdo4
            // 
            this.rdo4.Location = new System.Drawing.Point(6, 47);
            this.rdo4.Name = "rdo4";
            this.rdo4.Size = new System.Drawing.Size(39, 23);
            this.rdo4.Text = "4";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.gridvwRealData);
            this.tabPage2.Controls.Add(this.tableLayoutPanel9);
            this.tabPage2.Location = new System.Drawing.Point(0, 0);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(100, 100);
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.UseVisualStyleBackColor = true;
            this.tabPage2.Text = "并机监控";
            // 
            // gridvwRealData
            // 
            this.gridvwRealData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridvwRealData.Name = "gridvwRealData";
            this.gridvwRealData.AllowUserToAddRows = false;
            this.gridvwRealData.AllowUserToDeleteRows = false;
            this.gridvwRealData.ReadOnly = true;
            this.gridvwRealData.RowHeadersVisible = false;
            this.gridvwRealData.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridvwRealData_CellDoubleClick);
            // 
            // tableLayoutPanel9
            // 
            this.tableLayoutPanel9.ColumnCount = 8;
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 87F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 206F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 156F));
            this.tableLayoutPanel9.RowCount = 1;
            this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tableLayoutPanel9.Controls.Add(this.chk_AutomaticStorage, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.chkIsMonitor, 1, 0);
            this.tableLayoutPanel9.Controls.Add(this.btn_ClearRealTimeData, 2, 0);
            this.tableLayoutPanel9.Controls.Add(this.btn_SaveRealTimeData, 3, 0);
            this.tableLayoutPanel9.Controls.Add(this.lblSaveTbName, 4, 0);
            this.tableLayoutPanel9.Controls.Add(this.lblHasRecordCount, 5, 0);
            this.tableLayoutPanel9.Controls.Add(this.btnReSaveRealData, 6, 0);
            this.tableLayoutPanel9.Controls.Add(this.pnlRowSelectedSet, 7, 0);
            this.tableLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.Size = new System.Drawing.Size(868, 43);
            // 
            // chk_AutomaticStorage
            // 
            this.chk_AutomaticStorage.Name = "chk_AutomaticStorage";
            this.chk_AutomaticStorage.Size = new System.Drawing.Size(84, 23);
            this.chk_AutomaticStorage.Text = "自动保存";
            this.chk_AutomaticStorage.CheckedChanged += new System.EventHandler(this.chk_AutomaticStorage_CheckedChanged);
            // 
            // chkIsMonitor
            // 
            this.chkIsMonitor.Name = "chkIsMonitor";
            this.chkIsMonitor.Size = new System.Drawing.Size(81, 23);
            this.chkIsMonitor.Text = "Monitor";
            this.chkIsMonitor.Checked = true;
            this.chkIsMonitor.Visible = false;
            this.chkIsMonitor.CheckedChanged += new System.EventHandler(this.chkIsMonitor_CheckedChanged);
            // 
            // btn_ClearRealTimeData
            // 
            this.btn_ClearRealTimeData.Name = "btn_ClearRealTimeData";
            this.btn_ClearRealTimeData.Size = new System.Drawing.Size(75, 27);
            this.btn_ClearRealTimeData.UseVisualStyleBackColor = true;
            this.btn_ClearRealTimeData.Text = "Clear";
            this.btn_ClearRealTimeData.Click += new System.EventHandler(this.btn_ClearRealTimeData_Click);
            // 
            // btn_SaveRealTimeData
            // 
            this.btn_SaveRealTimeData.Name = "btn_SaveRealTimeData";
            this.btn_SaveRealTimeData.Size = new System.Drawing.Size(75, 27);
            this.btn_SaveRealTimeData.UseVisualStyleBackColor = true;
            this.btn_SaveRealTimeData.Text = "保存";
            this.btn_SaveRealTimeData.Click += new System.EventHandler(this.btn_SaveRealTimeData_Click);
            // 
            // lblSaveTbName
            // 
            this.lblSaveTbName.Name = "lblSaveTbName";
            this.lblSaveTbName.Size = new System.Drawing.Size(200, 23);
            this.lblSaveTbName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSaveTbName.Text = "";
            this.lblSaveTbName.Visible = false;
            // 
            // lblHasRecordCount
            // 
            this.lblHasRecordCount.Name = "lblHasRecordCount";
            this.lblHasRecordCount.Size = new System.Drawing.Size(80, 23);
            this.lblHasRecordCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHasRecordCount.Text = "";
            // 
            // btnReSaveRealData
            // 
            this.btnReSaveRealData.Name = "btnReSaveRealData";
            this.btnReSaveRealData.Size = new System.Drawing.Size(75, 27);
            this.btnReSaveRealData.UseVisualStyleBackColor = true;
            this.btnReSaveRealData.Text = "删除";
            this.btnReSaveRealData.Enabled = false;
            this.btnReSaveRealData.Visible = false;
            this.btnReSaveRealData.Click += new System.EventHandler(this.BtnDbTbClear_Click);
            // 
            // pnlRowSelectedSet
            // 
            this.pnlRowSelectedSet.Controls.Add(this.chkRealDataToBottom);
            this.pnlRowSelectedSet.Name = "pnlRowSelectedSet";
            this.pnlRowSelectedSet.Size = new System.Drawing.Size(150, 37);
            this.pnlRowSelectedSet.Visible = false;
            // 
            // chkRealDataToBottom
            // 
            this.chkRealDataToBottom.Location = new System.Drawing.Point(6, 6);
            this.chkRealDataToBottom.Name = "chkRealDataToBottom";
            this.chkRealDataToBottom.Size = new System.Drawing.Size(110, 23);
            this.chkRealDataToBottom.Text = "选择最后一行";
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.gridvwStorageInfo);
            this.tabPage4.Controls.Add(this.panel18);
            this.tabPage4.Location = new System.Drawing.Point(0, 0);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(100, 100);
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.UseVisualStyleBackColor = true;
            this.tabPage4.Text = "存储信息";
            // 
            // gridvwStorageInfo
            // 
            this.gridvwStorageInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridvwStorageInfo.Name = "gridvwStorageInfo";
            this.gridvwStorageInfo.AllowUserToAddRows = false;
            this.gridvwStorageInfo.AllowUserToDeleteRows = false;
            this.gridvwStorageInfo.ReadOnly = true;
            this.gridvwStorageInfo.RowHeadersVisible = false;
            // 
            // panel18
            // 
            this.panel18.Controls.Add(this.lblCapStoreBegin);
            this.panel18.Controls.Add(this.txtStoreBegin);
            this.panel18.Controls.Add(this.lblCapStoreEnd);
            this.panel18.Controls.Add(this.txtStoreEnd);
            this.panel18.Controls.Add(this.btnStoreRead);
            this.panel18.Controls.Add(this.btnStorePause);
            this.panel18.Controls.Add(this.btnStoreSave);
            this.panel18.Controls.Add(this.btnStoreDelete);
            this.panel18.Controls.Add(this.lblStoreMsg);
            this.panel18.Controls.Add(this.pnlStoreRowSelectedSet);
            this.panel18.Controls.Add(this.tbpnlBMStime);
            this.panel18.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel18.Name = "panel18";
            this.panel18.Size = new System.Drawing.Size(1030, 96);
            this.panel18.Size = new System.Drawing.Size(1030, 96);
            // 
            // lblCapStoreBegin
            // 
            this.lblCapStoreBegin.Location = new System.Drawing.Point(6, 6);
            this.lblCapStoreBegin.Name = "lblCapStoreBegin";
            this.lblCapStoreBegin.Size = new System.Drawing.Size(50, 23);
            this.lblCapStoreBegin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapStoreBegin.Text = "Start";
            // 
            // txtStoreBegin
            // 
            this.txtStoreBegin.Location = new System.Drawing.Point(62, 6);
            this.txtStoreBegin.Name = "txtStoreBegin";
            this.txtStoreBegin.Size = new System.Drawing.Size(70, 23);
            this.txtStoreBegin.Text = "1";
            // 
            // lblCapStoreEnd
            // 
            this.lblCapStoreEnd.Location = new System.Drawing.Point(138, 6);
            this.lblCapStoreEnd.Name = "lblCapStoreEnd";
            this.lblCapStoreEnd.Size = new System.Drawing.Size(50, 23);
            this.lblCapStoreEnd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapStoreEnd.Text = "End";
            // 
            // txtStoreEnd
            // 
            this.txtStoreEnd.Location = new System.Drawing.Point(194, 6);
            this.txtStoreEnd.Name = "txtStoreEnd";
            this.txtStoreEnd.Size = new System.Drawing.Size(70, 23);
            // 
            // btnStoreRead
            // 
            this.btnStoreRead.Location = new System.Drawing.Point(270, 6);
            this.btnStoreRead.Name = "btnStoreRead";
            this.btnStoreRead.Size = new System.Drawing.Size(75, 27);
            this.btnStoreRead.UseVisualStyleBackColor = true;
            this.btnStoreRead.Text = "读取";
            this.btnStoreRead.Click += new System.EventHandler(this.btnStoreRead_Click);
            // 
            // btnStorePause
            // 
            this.btnStorePause.Location = new System.Drawing.Point(351, 6);
            this.btnStorePause.Name = "btnStorePause";
            this.btnStorePause.Size = new System.Drawing.Size(75, 27);
            this.btnStorePause.UseVisualStyleBackColor = true;
            this.btnStorePause.Text = "暂停";
            this.btnStorePause.Enabled = false;
            this.btnStorePause.Click += new System.EventHandler(this.btnStorePause_Click);
            // 
            // btnStoreSave
            // 
            this.btnStoreSave.Location = new System.Drawing.Point(432, 6);
            this.btnStoreSave.Name = "btnStoreSave";
            this.btnStoreSave.Size = new System.Drawing.Size(75, 27);
            this.btnStoreSave.UseVisualStyleBackColor = true;
            this.btnStoreSave.Text = "保存";
            this.btnStoreSave.Click += new System.EventHandler(this.btnStoreSave_Click);
            // 
            // btnStoreDelete
            // 
            this.btnStoreDelete.Location = new System.Drawing.Point(513, 6);
            this.btnStoreDelete.Name = "btnStoreDelete";
            this.btnStoreDelete.Size = new System.Drawing.Size(75, 27);
            this.btnStoreDelete.UseVisualStyleBackColor = true;
            this.btnStoreDelete.Text = "删除";
            this.btnStoreDelete.Enabled = false;
            this.btnStoreDelete.Click += new System.EventHandler(this.btnStoreDelete_Click);
            // 
            // rdStoreNone
            // 
            this.rdStoreNone.Location = new System.Drawing.Point(3, 5);
            this.rdStoreNone.Name = "rdStoreNone";
            this.rdStoreNone.Size = new System.Drawing.Size(60, 23);
            this.rdStoreNone.Text = "None";
            // 
            // rdStoreToBottom
            // 
            this.rdStoreToBottom.Location = new System.Drawing.Point(66, 5);
            this.rdStoreToBottom.Name = "rdStoreToBottom";
            this.rdStoreToBottom.Size = new System.Drawing.Size(120, 23);
            this.rdStoreToBottom.Text = "选择最后一行";
            // 
            // lblStoreMsg
            // 
            this.lblStoreMsg.Location = new System.Drawing.Point(660, 6);
            this.lblStoreMsg.Name = "lblStoreMsg";
            this.lblStoreMsg.Size = new System.Drawing.Size(220, 23);
            this.lblStoreMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStoreMsg.Text = "";
            // 
            // pnlStoreRowSelectedSet
            // 
            this.pnlStoreRowSelectedSet.Controls.Add(this.rdStoreNone);
            this.pnlStoreRowSelectedSet.Controls.Add(this.rdStoreToBottom);
            this.pnlStoreRowSelectedSet.Location = new System.Drawing.Point(752, 55);
            this.pnlStoreRowSelectedSet.Name = "pnlStoreRowSelectedSet";
            this.pnlStoreRowSelectedSet.Size = new System.Drawing.Size(200, 33);
            this.pnlStoreRowSelectedSet.Visible = false;
            // 
            // tbpnlBMStime
            // 
            this.tbpnlBMStime.ColumnCount = 5;
            this.tbpnlBMStime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 115F));
            this.tbpnlBMStime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.tbpnlBMStime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 166F));
            this.tbpnlBMStime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tbpnlBMStime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 166F));
            this.tbpnlBMStime.RowCount = 1;
            this.tbpnlBMStime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tbpnlBMStime.Controls.Add(this.btnBMStimeRead, 0, 0);
            this.tbpnlBMStime.Controls.Add(this.btnBMStimeWrite, 1, 0);
            this.tbpnlBMStime.Controls.Add(this.label182, 2, 0);
            this.tbpnlBMStime.Controls.Add(this.chkBmsTimeAutoWrite, 3, 0);
            this.tbpnlBMStime.Controls.Add(this.lblTimeAutoWriteStatus, 4, 0);
            this.tbpnlBMStime.Location = new System.Drawing.Point(6, 55);
            this.tbpnlBMStime.Name = "tbpnlBMStime";
            this.tbpnlBMStime.Size = new System.Drawing.Size(740, 33);
            // 
            // btnBMStimeRead
            // 
            this.btnBMStimeRead.Name = "btnBMStimeRead";
            this.btnBMStimeRead.Size = new System.Drawing.Size(109, 27);
            this.btnBMStimeRead.UseVisualStyleBackColor = true;
            this.btnBMStimeRead.Text = "Read BMS time";
            this.btnBMStimeRead.Click += new System.EventHandler(this.btnBMStimeRead_Click);
            // 
            // btnBMStimeWrite
            // 
            this.btnBMStimeWrite.Name = "btnBMStimeWrite";
            this.btnBMStimeWrite.Size = new System.Drawing.Size(116, 27);
            this.btnBMStimeWrite.UseVisualStyleBackColor = true;
            this.btnBMStimeWrite.Text = "Write BMS time";
            this.btnBMStimeWrite.Click += new System.EventHandler(this.btnBMStimeWrite_Click);
            // 
            // label182
            // 
            this.label182.Name = "label182";
            this.label182.Size = new System.Drawing.Size(160, 23);
            this.label182.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label182.Text = "";
            // 
            // chkBmsTimeAutoWrite
            // 
            this.chkBmsTimeAutoWrite.Name = "chkBmsTimeAutoWrite";
            this.chkBmsTimeAutoWrite.Size = new System.Drawing.Size(165, 23);
            this.chkBmsTimeAutoWrite.Text = "Auto write BMS time";
            this.chkBmsTimeAutoWrite.CheckedChanged += new System.EventHandler(this.chkAppSetting_CheckedChanged);
            // 
            // lblTimeAutoWriteStatus
            // 
            this.lblTimeAutoWriteStatus.Name = "lblTimeAutoWriteStatus";
            this.lblTimeAutoWriteStatus.Size = new System.Drawing.Size(160, 23);
            this.lblTimeAutoWriteStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTimeAutoWriteStatus.Text = "";
            this.lblTimeAutoWriteStatus.Visible = false;
            // 
            // tabpgParamsSetting
            // 
            this.tabpgParamsSetting.Controls.Add(this.tbpnlParamsAll);
            this.tabpgParamsSetting.Controls.Add(this.tableLayoutPanelParamAll);
            this.tabpgParamsSetting.Location = new System.Drawing.Point(0, 0);
            this.tabpgParamsSetting.Name = "tabpgParamsSetting";
            this.tabpgParamsSetting.Size = new System.Drawing.Size(100, 100);
            this.tabpgParamsSetting.Padding = new System.Windows.Forms.Padding(3);
            this.tabpgParamsSetting.UseVisualStyleBackColor = true;
            this.tabpgParamsSetting.Text = "参数设置";
            // 
            // tableLayoutPanelParamAll
            // 
            this.tableLayoutPanelParamAll.ColumnCount = 9;
            this.tableLayoutPanelParamAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.tableLayoutPanelParamAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.tableLayoutPanelParamAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.tableLayoutPanelParamAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.tableLayoutPanelParamAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.tableLayoutPanelParamAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.tableLayoutPanelParamAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 66F));
            this.tableLayoutPanelParamAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 56F));
            this.tableLayoutPanelParamAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanelParamAll.RowCount = 1;
            this.tableLayoutPanelParamAll.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelParamAll.Controls.Add(this.btnParamsRead, 0, 0);
            this.tableLayoutPanelParamAll.Controls.Add(this.btnParamsWrite, 1, 0);
            this.tableLayoutPanelParamAll.Controls.Add(this.btnParamsReset, 2, 0);
            this.tableLayoutPanelParamAll.Controls.Add(this.btnParamsSetDefault, 3, 0);
            this.tableLayoutPanelParamAll.Controls.Add(this.btnParamsExport, 4, 0);
            this.tableLayoutPanelParamAll.Controls.Add(this.btnParamsImport, 5, 0);
            this.tableLayoutPanelParamAll.Controls.Add(this.lblCapCmdAddr, 6, 0);
            this.tableLayoutPanelParamAll.Controls.Add(this.comboBox1, 7, 0);
            this.tableLayoutPanelParamAll.Controls.Add(this.lblParamRed54, 8, 0);
            this.tableLayoutPanelParamAll.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanelParamAll.Name = "tableLayoutPanelParamAll";
            this.tableLayoutPanelParamAll.Size = new System.Drawing.Size(626, 33);
            // 
            // btnParamsRead
            // 
            this.btnParamsRead.Name = "btnParamsRead";
            this.btnParamsRead.Size = new System.Drawing.Size(75, 27);
            this.btnParamsRead.UseVisualStyleBackColor = true;
            this.btnParamsRead.Text = "Read";
            this.btnParamsRead.Click += new System.EventHandler(this.BtnParamsRead_Click);
            // 
            // btnParamsWrite
            // 
            this.btnParamsWrite.Name = "btnParamsWrite";
            this.btnParamsWrite.Size = new System.Drawing.Size(75, 27);
            this.btnParamsWrite.UseVisualStyleBackColor = true;
            this.btnParamsWrite.Text = "Write";
            this.btnParamsWrite.Enabled = false;
            this.btnParamsWrite.Click += new System.EventHandler(this.BtnParamsWrite_Click);
            // 
            // btnParamsReset
            // 
            this.btnParamsReset.Name = "btnParamsReset";
            this.btnParamsReset.Size = new System.Drawing.Size(75, 27);
            this.btnParamsReset.UseVisualStyleBackColor = true;
            this.btnParamsReset.Text = "Reset";
            this.btnParamsReset.Enabled = false;
            // 
            // btnParamsSetDefault
            // 
            this.btnParamsSetDefault.Name = "btnParamsSetDefault";
            this.btnParamsSetDefault.Size = new System.Drawing.Size(75, 27);
            this.btnParamsSetDefault.UseVisualStyleBackColor = true;
            this.btnParamsSetDefault.Text = "Default";
            this.btnParamsSetDefault.Enabled = false;
            this.btnParamsSetDefault.Click += new System.EventHandler(this.btnParamsSetDefault_Click);
            // 
            // btnParamsExport
            // 
            this.btnParamsExport.Name = "btnParamsExport";
            this.btnParamsExport.Size = new System.Drawing.Size(75, 27);
            this.btnParamsExport.UseVisualStyleBackColor = true;
            this.btnParamsExport.Text = "Export";
            this.btnParamsExport.Click += new System.EventHandler(this.btnParamsExport_Click);
            // 
            // btnParamsImport
            // 
            this.btnParamsImport.Name = "btnParamsImport";
            this.btnParamsImport.Size = new System.Drawing.Size(75, 27);
            this.btnParamsImport.UseVisualStyleBackColor = true;
            this.btnParamsImport.Text = "Import";
            this.btnParamsImport.Click += new System.EventHandler(this.btnParamsImport_Click);
            // 
            // lblCapCmdAddr
            // 
            this.lblCapCmdAddr.Name = "lblCapCmdAddr";
            this.lblCapCmdAddr.Size = new System.Drawing.Size(60, 23);
            this.lblCapCmdAddr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapCmdAddr.Text = "Address";
            // 
            // comboBox1
            // 
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(50, 23);
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Items.AddRange(new object[] {"0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15"});
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.ComboBox1_SelectedIndexChanged);
            // 
            // lblParamRed54
            // 
            this.lblParamRed54.Name = "lblParamRed54";
            this.lblParamRed54.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed54.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed54.Text = "*";
            this.lblParamRed54.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed54.Visible = false;
            // 
            // tbpnlParamsAll
            // 
            this.tbpnlParamsAll.ColumnCount = 3;
            this.tbpnlParamsAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 346F));
            this.tbpnlParamsAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 346F));
            this.tbpnlParamsAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 346F));
            this.tbpnlParamsAll.RowCount = 5;
            this.tbpnlParamsAll.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 151F));
            this.tbpnlParamsAll.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 151F));
            this.tbpnlParamsAll.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 151F));
            this.tbpnlParamsAll.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 209F));
            this.tbpnlParamsAll.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 209F));
            this.tbpnlParamsAll.Controls.Add(this.tableLayoutPanel19, 0, 0);
            this.tbpnlParamsAll.Controls.Add(this.tableLayoutPanel20, 1, 0);
            this.tbpnlParamsAll.Controls.Add(this.tableLayoutPanel21, 2, 0);
            this.tbpnlParamsAll.Controls.Add(this.tableLayoutPanel22, 0, 1);
            this.tbpnlParamsAll.Controls.Add(this.tableLayoutPanel23, 1, 1);
            this.tbpnlParamsAll.Controls.Add(this.tableLayoutPanel25, 2, 1);
            this.tbpnlParamsAll.Controls.Add(this.tableLayoutPanel27, 0, 2);
            this.tbpnlParamsAll.Controls.Add(this.tableLayoutPanel28, 1, 2);
            this.tbpnlParamsAll.Controls.Add(this.tableLayoutPanel30, 2, 2);
            this.tbpnlParamsAll.Controls.Add(this.tlpParamsHighTemp, 0, 3);
            this.tbpnlParamsAll.Controls.Add(this.tlpParamsLowTemp, 1, 3);
            this.tbpnlParamsAll.Controls.Add(this.tableLayoutPanel24, 2, 3);
            this.tbpnlParamsAll.Controls.Add(this.tableLayoutPanel26, 0, 4);
            this.tbpnlParamsAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbpnlParamsAll.Name = "tbpnlParamsAll";
            this.tbpnlParamsAll.AutoScroll = true;
            // 
            // tableLayoutPanel19
            // 
            this.tableLayoutPanel19.ColumnCount = 3;
            this.tableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel19.RowCount = 5;
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel19.Controls.Add(this.lblTitle_tableLayoutPanel19, 0, 0);
            this.tableLayoutPanel19.Controls.Add(this.checkBox1, 1, 0);
            this.tableLayoutPanel19.SetColumnSpan(this.checkBox1, 2);
            this.tableLayoutPanel19.Controls.Add(this.label93, 0, 1);
            this.tableLayoutPanel19.Controls.Add(this.parameterText_1, 1, 1);
            this.tableLayoutPanel19.Controls.Add(this.lblParamRed1, 2, 1);
            this.tableLayoutPanel19.Controls.Add(this.label94, 0, 2);
            this.tableLayoutPanel19.Controls.Add(this.parameterText_2, 1, 2);
            this.tableLayoutPanel19.Controls.Add(this.lblParamRed2, 2, 2);
            this.tableLayoutPanel19.Controls.Add(this.label95, 0, 3);
            this.tableLayoutPanel19.Controls.Add(this.parameterText_3, 1, 3);
            this.tableLayoutPanel19.Controls.Add(this.lblParamRed3, 2, 3);
            this.tableLayoutPanel19.Controls.Add(this.label187, 0, 4);
            this.tableLayoutPanel19.Controls.Add(this.parameterText_4, 1, 4);
            this.tableLayoutPanel19.Controls.Add(this.lblParamRed4, 2, 4);
            this.tableLayoutPanel19.Name = "tableLayoutPanel19";
            this.tableLayoutPanel19.Size = new System.Drawing.Size(340, 145);
            // 
            // lblTitle_tableLayoutPanel19
            // 
            this.lblTitle_tableLayoutPanel19.Name = "lblTitle_tableLayoutPanel19";
            this.lblTitle_tableLayoutPanel19.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tableLayoutPanel19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tableLayoutPanel19.Text = "Single over charge (V)";
            // 
            // checkBox1
            // 
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(74, 23);
            this.checkBox1.Text = "Enable";
            // 
            // label93
            // 
            this.label93.Name = "label93";
            this.label93.Size = new System.Drawing.Size(230, 23);
            this.label93.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label93.Text = "Warning";
            // 
            // parameterText_1
            // 
            this.parameterText_1.Name = "parameterText_1";
            this.parameterText_1.Size = new System.Drawing.Size(80, 23);
            this.parameterText_1.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_1.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed1
            // 
            this.lblParamRed1.Name = "lblParamRed1";
            this.lblParamRed1.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed1.Text = "*";
            this.lblParamRed1.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed1.Visible = false;
            // 
            // label94
            // 
            this.label94.Name = "label94";
            this.label94.Size = new System.Drawing.Size(230, 23);
            this.label94.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label94.Text = "Protect";
            // 
            // parameterText_2
            // 
            this.parameterText_2.Name = "parameterText_2";
            this.parameterText_2.Size = new System.Drawing.Size(80, 23);
            this.parameterText_2.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_2.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed2
            // 
            this.lblParamRed2.Name = "lblParamRed2";
            this.lblParamRed2.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed2.Text = "*";
            this.lblParamRed2.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed2.Visible = false;
            // 
            // label95
            // 
            this.label95.Name = "label95";
            this.label95.Size = new System.Drawing.Size(230, 23);
            this.label95.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label95.Text = "Recovery";
            // 
            // parameterText_3
            // 
            this.parameterText_3.Name = "parameterText_3";
            this.parameterText_3.Size = new System.Drawing.Size(80, 23);
            this.parameterText_3.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_3.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed3
            // 
            this.lblParamRed3.Name = "lblParamRed3";
            this.lblParamRed3.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed3.Text = "*";
            this.lblParamRed3.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed3.Visible = false;
            // 
            // label187
            // 
            this.label187.Name = "label187";
            this.label187.Size = new System.Drawing.Size(230, 23);
            this.label187.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label187.Text = "Delay (ms)";
            // 
            // parameterText_4
            // 
            this.parameterText_4.Name = "parameterText_4";
            this.parameterText_4.Size = new System.Drawing.Size(80, 23);
            this.parameterText_4.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_4.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed4
            // 
            this.lblParamRed4.Name = "lblParamRed4";
            this.lblParamRed4.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed4.Text = "*";
            this.lblParamRed4.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed4.Visible = false;
            // 
            // tableLayoutPanel20
            // 
            this.tableLayoutPanel20.ColumnCount = 3;
            this.tableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel20.RowCount = 5;
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel20.Controls.Add(this.lblTitle_tableLayoutPanel20, 0, 0);
            this.tableLayoutPanel20.Controls.Add(this.checkBox2, 1, 0);
            this.tableLayoutPanel20.SetColumnSpan(this.checkBox2, 2);
            this.tableLayoutPanel20.Controls.Add(this.label189, 0, 1);
            this.tableLayoutPanel20.Controls.Add(this.parameterText_5, 1, 1);
            this.tableLayoutPanel20.Controls.Add(this.lblParamRed5, 2, 1);
            this.tableLayoutPanel20.Controls.Add(this.label190, 0, 2);
            this.tableLayoutPanel20.Controls.Add(this.parameterText_6, 1, 2);
            this.tableLayoutPanel20.Controls.Add(this.lblParamRed6, 2, 2);
            this.tableLayoutPanel20.Controls.Add(this.label191, 0, 3);
            this.tableLayoutPanel20.Controls.Add(this.parameterText_7, 1, 3);
            this.tableLayoutPanel20.Controls.Add(this.lblParamRed7, 2, 3);
            this.tableLayoutPanel20.Controls.Add(this.label188, 0, 4);
            this.tableLayoutPanel20.Controls.Add(this.parameterText_8, 1, 4);
            this.tableLayoutPanel20.Controls.Add(this.lblParamRed8, 2, 4);
            this.tableLayoutPanel20.Name = "tableLayoutPanel20";
            this.tableLayoutPanel20.Size = new System.Drawing.Size(340, 145);
            // 
            // lblTitle_tableLayoutPanel20
            // 
            this.lblTitle_tableLayoutPanel20.Name = "lblTitle_tableLayoutPanel20";
            this.lblTitle_tableLayoutPanel20.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tableLayoutPanel20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tableLayoutPanel20.Text = "Total over charge (V)";
            // 
            // checkBox2
            // 
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(74, 23);
            this.checkBox2.Text = "Enable";
            // 
            // label189
            // 
            this.label189.Name = "label189";
            this.label189.Size = new System.Drawing.Size(230, 23);
            this.label189.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label189.Text = "Warning";
            // 
            // parameterText_5
            // 
            this.parameterText_5.Name = "parameterText_5";
            this.parameterText_5.Size = new System.Drawing.Size(80, 23);
            this.parameterText_5.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_5.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed5
            // 
            this.lblParamRed5.Name = "lblParamRed5";
            this.lblParamRed5.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed5.Text = "*";
            this.lblParamRed5.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed5.Visible = false;
            // 
            // label190
            // 
            this.label190.Name = "label190";
            this.label190.Size = new System.Drawing.Size(230, 23);
            this.label190.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label190.Text = "Protect";
            // 
            // parameterText_6
            // 
            this.parameterText_6.Name = "parameterText_6";
            this.parameterText_6.Size = new System.Drawing.Size(80, 23);
            this.parameterText_6.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_6.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed6
            // 
            this.lblParamRed6.Name = "lblParamRed6";
            this.lblParamRed6.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed6.Text = "*";
            this.lblParamRed6.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed6.Visible = false;
            // 
            // label191
            // 
            this.label191.Name = "label191";
            this.label191.Size = new System.Drawing.Size(230, 23);
            this.label191.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label191.Text = "Recovery";
            // 
            // parameterText_7
            // 
            this.parameterText_7.Name = "parameterText_7";
            this.parameterText_7.Size = new System.Drawing.Size(80, 23);
            this.parameterText_7.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_7.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed7
            // 
            this.lblParamRed7.Name = "lblParamRed7";
            this.lblParamRed7.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed7.Text = "*";
            this.lblParamRed7.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed7.Visible = false;
            // 
            // label188
            // 
            this.label188.Name = "label188";
            this.label188.Size = new System.Drawing.Size(230, 23);
            this.label188.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label188.Text = "Delay (ms)";
            // 
            // parameterText_8
            // 
            this.parameterText_8.Name = "parameterText_8";
            this.parameterText_8.Size = new System.Drawing.Size(80, 23);
            this.parameterText_8.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_8.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed8
            // 
            this.lblParamRed8.Name = "lblParamRed8";
            this.lblParamRed8.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed8.Text = "*";
            this.lblParamRed8.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed8.Visible = false;
            // 
            // tableLayoutPanel21
            // 
            this.tableLayoutPanel21.ColumnCount = 3;
            this.tableLayoutPanel21.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tableLayoutPanel21.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel21.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel21.RowCount = 5;
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel21.Controls.Add(this.lblTitle_tableLayoutPanel21, 0, 0);
            this.tableLayoutPanel21.Controls.Add(this.checkBox3, 1, 0);
            this.tableLayoutPanel21.SetColumnSpan(this.checkBox3, 2);
            this.tableLayoutPanel21.Controls.Add(this.label193, 0, 1);
            this.tableLayoutPanel21.Controls.Add(this.parameterText_9, 1, 1);
            this.tableLayoutPanel21.Controls.Add(this.lblParamRed9, 2, 1);
            this.tableLayoutPanel21.Controls.Add(this.label194, 0, 2);
            this.tableLayoutPanel21.Controls.Add(this.parameterText_10, 1, 2);
            this.tableLayoutPanel21.Controls.Add(this.lblParamRed10, 2, 2);
            this.tableLayoutPanel21.Controls.Add(this.label195, 0, 3);
            this.tableLayoutPanel21.Controls.Add(this.parameterText_11, 1, 3);
            this.tableLayoutPanel21.Controls.Add(this.lblParamRed11, 2, 3);
            this.tableLayoutPanel21.Controls.Add(this.label192, 0, 4);
            this.tableLayoutPanel21.Controls.Add(this.parameterText_12, 1, 4);
            this.tableLayoutPanel21.Controls.Add(this.lblParamRed12, 2, 4);
            this.tableLayoutPanel21.Name = "tableLayoutPanel21";
            this.tableLayoutPanel21.Size = new System.Drawing.Size(340, 145);
            // 
            // lblTitle_tableLayoutPanel21
            // 
            this.lblTitle_tableLayoutPanel21.Name = "lblTitle_tableLayoutPanel21";
            this.lblTitle_tableLayoutPanel21.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tableLayoutPanel21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tableLayoutPanel21.Text = "Single over discharge (V)";
            // 
            // checkBox3
            // 
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(74, 23);
            this.checkBox3.Text = "Enable";
            // 
            // label193
            // 
            this.label193.Name = "label193";
            this.label193.Size = new System.Drawing.Size(230, 23);
            this.label193.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label193.Text = "Warning";
            // 
            // parameterText_9
            // 
            this.parameterText_9.Name = "parameterText_9";
            this.parameterText_9.Size = new System.Drawing.Size(80, 23);
            this.parameterText_9.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_9.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed9
            // 
            this.lblParamRed9.Name = "lblParamRed9";
            this.lblParamRed9.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed9.Text = "*";
            this.lblParamRed9.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed9.Visible = false;
            // 
            // label194
            // 
            this.label194.Name = "label194";
            this.label194.Size = new System.Drawing.Size(230, 23);
            this.label194.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label194.Text = "Protect";
            // 
            // parameterText_10
            // 
            this.parameterText_10.Name = "parameterText_10";
            this.parameterText_10.Size = new System.Drawing.Size(80, 23);
            this.parameterText_10.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_10.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed10
            // 
            this.lblParamRed10.Name = "lblParamRed10";
            this.lblParamRed10.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed10.Text = "*";
            this.lblParamRed10.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed10.Visible = false;
            // 
            // label195
            // 
            this.label195.Name = "label195";
            this.label195.Size = new System.Drawing.Size(230, 23);
            this.label195.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label195.Text = "Recovery";
            // 
            // parameterText_11
            // 
            this.parameterText_11.Name = "parameterText_11";
            this.parameterText_11.Size = new System.Drawing.Size(80, 23);
            this.parameterText_11.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_11.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed11
            // 
            this.lblParamRed11.Name = "lblParamRed11";
            this.lblParamRed11.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed11.Text = "*";
            this.lblParamRed11.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed11.Visible = false;
            // 
            // label192
            // 
            this.label192.Name = "label192";
            this.label192.Size = new System.Drawing.Size(230, 23);
            this.label192.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label192.Text = "Delay (ms)";
            // 
            // parameterText_12
            // 
            this.parameterText_12.Name = "parameterText_12";
            this.parameterText_12.Size = new System.Drawing.Size(80, 23);
            this.parameterText_12.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_12.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed12
            // 
            this.lblParamRed12.Name = "lblParamRed12";
            this.lblParamRed12.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed12.Text = "*";
            this.lblParamRed12.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed12.Visible = false;
            // 
            // tableLayoutPanel22
            // 
            this.tableLayoutPanel22.ColumnCount = 3;
            this.tableLayoutPanel22.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tableLayoutPanel22.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel22.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel22.RowCount = 5;
            this.tableLayoutPanel22.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel22.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel22.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel22.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel22.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel22.Controls.Add(this.lblTitle_tableLayoutPanel22, 0, 0);
            this.tableLayoutPanel22.Controls.Add(this.checkBox4, 1, 0);
            this.tableLayoutPanel22.SetColumnSpan(this.checkBox4, 2);
            this.tableLayoutPanel22.Controls.Add(this.label197, 0, 1);
            this.tableLayoutPanel22.Controls.Add(this.parameterText_13, 1, 1);
            this.tableLayoutPanel22.Controls.Add(this.lblParamRed13, 2, 1);
            this.tableLayoutPanel22.Controls.Add(this.label198, 0, 2);
            this.tableLayoutPanel22.Controls.Add(this.parameterText_14, 1, 2);
            this.tableLayoutPanel22.Controls.Add(this.lblParamRed14, 2, 2);
            this.tableLayoutPanel22.Controls.Add(this.label199, 0, 3);
            this.tableLayoutPanel22.Controls.Add(this.parameterText_15, 1, 3);
            this.tableLayoutPanel22.Controls.Add(this.lblParamRed15, 2, 3);
            this.tableLayoutPanel22.Controls.Add(this.label196, 0, 4);
            this.tableLayoutPanel22.Controls.Add(this.parameterText_16, 1, 4);
            this.tableLayoutPanel22.Controls.Add(this.lblParamRed16, 2, 4);
            this.tableLayoutPanel22.Name = "tableLayoutPanel22";
            this.tableLayoutPanel22.Size = new System.Drawing.Size(340, 145);
            // 
            // lblTitle_tableLayoutPanel22
            // 
            this.lblTitle_tableLayoutPanel22.Name = "lblTitle_tableLayoutPanel22";
            this.lblTitle_tableLayoutPanel22.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tableLayoutPanel22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tableLayoutPanel22.Text = "Total over discharge (V)";
            // 
            // checkBox4
            // 
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(74, 23);
            this.checkBox4.Text = "Enable";
            // 
            // label197
            // 
            this.label197.Name = "label197";
            this.label197.Size = new System.Drawing.Size(230, 23);
            this.label197.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label197.Text = "Warning";
            // 
            // parameterText_13
            // 
            this.parameterText_13.Name = "parameterText_13";
            this.parameterText_13.Size = new System.Drawing.Size(80, 23);
            this.parameterText_13.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_13.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed13
            // 
            this.lblParamRed13.Name = "lblParamRed13";
            this.lblParamRed13.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed13.Text = "*";
            this.lblParamRed13.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed13.Visible = false;
            // 
            // label198
            // 
            this.label198.Name = "label198";
            this.label198.Size = new System.Drawing.Size(230, 23);
            this.label198.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label198.Text = "Protect";
            // 
            // parameterText_14
            // 
            this.parameterText_14.Name = "parameterText_14";
            this.parameterText_14.Size = new System.Drawing.Size(80, 23);
            this.parameterText_14.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_14.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed14
            // 
            this.lblParamRed14.Name = "lblParamRed14";
            this.lblParamRed14.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed14.Text = "*";
            this.lblParamRed14.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed14.Visible = false;
            // 
            // label199
            // 
            this.label199.Name = "label199";
            this.label199.Size = new System.Drawing.Size(230, 23);
            this.label199.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label199.Text = "Recovery";
            // 
            // parameterText_15
            // 
            this.parameterText_15.Name = "parameterText_15";
            this.parameterText_15.Size = new System.Drawing.Size(80, 23);
            this.parameterText_15.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_15.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed15
            // 
            this.lblParamRed15.Name = "lblParamRed15";
            this.lblParamRed15.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed15.Text = "*";
            this.lblParamRed15.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed15.Visible = false;
            // 
            // label196
            // 
            this.label196.Name = "label196";
            this.label196.Size = new System.Drawing.Size(230, 23);
            this.label196.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label196.Text = "Delay (ms)";
            // 
            // parameterText_16
            // 
            this.parameterText_16.Name = "parameterText_16";
            this.parameterText_16.Size = new System.Drawing.Size(80, 23);
            this.parameterText_16.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_16.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed16
            // 
            this.lblParamRed16.Name = "lblParamRed16";
            this.lblParamRed16.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed16.Text = "*";
            this.lblParamRed16.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed16.Visible = false;
            // 
            // tableLayoutPanel23
            // 
            this.tableLayoutPanel23.ColumnCount = 3;
            this.tableLayoutPanel23.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tableLayoutPanel23.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel23.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel23.RowCount = 4;
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel23.Controls.Add(this.lblTitle_tableLayoutPanel23, 0, 0);
            this.tableLayoutPanel23.Controls.Add(this.checkBox8, 1, 0);
            this.tableLayoutPanel23.SetColumnSpan(this.checkBox8, 2);
            this.tableLayoutPanel23.Controls.Add(this.label109, 0, 1);
            this.tableLayoutPanel23.Controls.Add(this.parameterText_17, 1, 1);
            this.tableLayoutPanel23.Controls.Add(this.lblParamRed17, 2, 1);
            this.tableLayoutPanel23.Controls.Add(this.label110, 0, 2);
            this.tableLayoutPanel23.Controls.Add(this.parameterText_18, 1, 2);
            this.tableLayoutPanel23.Controls.Add(this.lblParamRed18, 2, 2);
            this.tableLayoutPanel23.Controls.Add(this.label111, 0, 3);
            this.tableLayoutPanel23.Controls.Add(this.parameterText_19, 1, 3);
            this.tableLayoutPanel23.Controls.Add(this.lblParamRed19, 2, 3);
            this.tableLayoutPanel23.Name = "tableLayoutPanel23";
            this.tableLayoutPanel23.Size = new System.Drawing.Size(340, 116);
            // 
            // lblTitle_tableLayoutPanel23
            // 
            this.lblTitle_tableLayoutPanel23.Name = "lblTitle_tableLayoutPanel23";
            this.lblTitle_tableLayoutPanel23.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tableLayoutPanel23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tableLayoutPanel23.Text = "Charge over current (A)";
            // 
            // checkBox8
            // 
            this.checkBox8.Name = "checkBox8";
            this.checkBox8.Size = new System.Drawing.Size(74, 23);
            this.checkBox8.Text = "Enable";
            // 
            // label109
            // 
            this.label109.Name = "label109";
            this.label109.Size = new System.Drawing.Size(230, 23);
            this.label109.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label109.Text = "Warning";
            // 
            // parameterText_17
            // 
            this.parameterText_17.Name = "parameterText_17";
            this.parameterText_17.Size = new System.Drawing.Size(80, 23);
            this.parameterText_17.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_17.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed17
            // 
            this.lblParamRed17.Name = "lblParamRed17";
            this.lblParamRed17.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed17.Text = "*";
            this.lblParamRed17.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed17.Visible = false;
            // 
            // label110
            // 
            this.label110.Name = "label110";
            this.label110.Size = new System.Drawing.Size(230, 23);
            this.label110.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label110.Text = "Protect";
            // 
            // parameterText_18
            // 
            this.parameterText_18.Name = "parameterText_18";
            this.parameterText_18.Size = new System.Drawing.Size(80, 23);
            this.parameterText_18.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_18.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed18
            // 
            this.lblParamRed18.Name = "lblParamRed18";
            this.lblParamRed18.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed18.Text = "*";
            this.lblParamRed18.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed18.Visible = false;
            // 
            // label111
            // 
            this.label111.Name = "label111";
            this.label111.Size = new System.Drawing.Size(230, 23);
            this.label111.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label111.Text = "Delay (ms)";
            // 
            // parameterText_19
            // 
            this.parameterText_19.Name = "parameterText_19";
            this.parameterText_19.Size = new System.Drawing.Size(80, 23);
            this.parameterText_19.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_19.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed19
            // 
            this.lblParamRed19.Name = "lblParamRed19";
            this.lblParamRed19.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed19.Text = "*";
            this.lblParamRed19.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed19.Visible = false;
            // 
            // tableLayoutPanel25
            // 
            this.tableLayoutPanel25.ColumnCount = 3;
            this.tableLayoutPanel25.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tableLayoutPanel25.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel25.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel25.RowCount = 4;
            this.tableLayoutPanel25.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel25.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel25.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel25.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel25.Controls.Add(this.lblTitle_tableLayoutPanel25, 0, 0);
            this.tableLayoutPanel25.Controls.Add(this.checkBox7, 1, 0);
            this.tableLayoutPanel25.SetColumnSpan(this.checkBox7, 2);
            this.tableLayoutPanel25.Controls.Add(this.label105, 0, 1);
            this.tableLayoutPanel25.Controls.Add(this.parameterText_20, 1, 1);
            this.tableLayoutPanel25.Controls.Add(this.lblParamRed20, 2, 1);
            this.tableLayoutPanel25.Controls.Add(this.label106, 0, 2);
            this.tableLayoutPanel25.Controls.Add(this.parameterText_21, 1, 2);
            this.tableLayoutPanel25.Controls.Add(this.lblParamRed21, 2, 2);
            this.tableLayoutPanel25.Controls.Add(this.label107, 0, 3);
            this.tableLayoutPanel25.Controls.Add(this.parameterText_22, 1, 3);
            this.tableLayoutPanel25.Controls.Add(this.lblParamRed22, 2, 3);
            this.tableLayoutPanel25.Name = "tableLayoutPanel25";
            this.tableLayoutPanel25.Size = new System.Drawing.Size(340, 116);
            // 
            // lblTitle_tableLayoutPanel25
            // 
            this.lblTitle_tableLayoutPanel25.Name = "lblTitle_tableLayoutPanel25";
            this.lblTitle_tableLayoutPanel25.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tableLayoutPanel25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tableLayoutPanel25.Text = "Discharge over current 1 (A)";
            // 
            // checkBox7
            // 
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.Size = new System.Drawing.Size(74, 23);
            this.checkBox7.Text = "Enable";
            // 
            // label105
            // 
            this.label105.Name = "label105";
            this.label105.Size = new System.Drawing.Size(230, 23);
            this.label105.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label105.Text = "Warning";
            // 
            // parameterText_20
            // 
            this.parameterText_20.Name = "parameterText_20";
            this.parameterText_20.Size = new System.Drawing.Size(80, 23);
            this.parameterText_20.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_20.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed20
            // 
            this.lblParamRed20.Name = "lblParamRed20";
            this.lblParamRed20.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed20.Text = "*";
            this.lblParamRed20.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed20.Visible = false;
            // 
            // label106
            // 
            this.label106.Name = "label106";
            this.label106.Size = new System.Drawing.Size(230, 23);
            this.label106.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label106.Text = "Protect";
            // 
            // parameterText_21
            // 
            this.parameterText_21.Name = "parameterText_21";
            this.parameterText_21.Size = new System.Drawing.Size(80, 23);
            this.parameterText_21.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_21.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed21
            // 
            this.lblParamRed21.Name = "lblParamRed21";
            this.lblParamRed21.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed21.Text = "*";
            this.lblParamRed21.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed21.Visible = false;
            // 
            // label107
            // 
            this.label107.Name = "label107";
            this.label107.Size = new System.Drawing.Size(230, 23);
            this.label107.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label107.Text = "Delay (ms)";
            // 
            // parameterText_22
            // 
            this.parameterText_22.Name = "parameterText_22";
            this.parameterText_22.Size = new System.Drawing.Size(80, 23);
            this.parameterText_22.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_22.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed22
            // 
            this.lblParamRed22.Name = "lblParamRed22";
            this.lblParamRed22.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed22.Text = "*";
            this.lblParamRed22.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed22.Visible = false;
            // 
            // tableLayoutPanel27
            // 
            this.tableLayoutPanel27.ColumnCount = 3;
            this.tableLayoutPanel27.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tableLayoutPanel27.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel27.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel27.RowCount = 4;
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel27.Controls.Add(this.lblTitle_tableLayoutPanel27, 0, 0);
            this.tableLayoutPanel27.SetColumnSpan(this.lblTitle_tableLayoutPanel27, 3);
            this.tableLayoutPanel27.Controls.Add(this.label104, 0, 1);
            this.tableLayoutPanel27.Controls.Add(this.parameterText_23, 1, 1);
            this.tableLayoutPanel27.Controls.Add(this.lblParamRed23, 2, 1);
            this.tableLayoutPanel27.Controls.Add(this.label96, 0, 2);
            this.tableLayoutPanel27.Controls.Add(this.parameterText_24, 1, 2);
            this.tableLayoutPanel27.Controls.Add(this.lblParamRed24, 2, 2);
            this.tableLayoutPanel27.Controls.Add(this.label97, 0, 3);
            this.tableLayoutPanel27.Controls.Add(this.parameterText_25, 1, 3);
            this.tableLayoutPanel27.Controls.Add(this.lblParamRed25, 2, 3);
            this.tableLayoutPanel27.Name = "tableLayoutPanel27";
            this.tableLayoutPanel27.Size = new System.Drawing.Size(340, 116);
            // 
            // lblTitle_tableLayoutPanel27
            // 
            this.lblTitle_tableLayoutPanel27.Name = "lblTitle_tableLayoutPanel27";
            this.lblTitle_tableLayoutPanel27.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tableLayoutPanel27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tableLayoutPanel27.Text = "Discharge over current 2 (A)";
            // 
            // label104
            // 
            this.label104.Name = "label104";
            this.label104.Size = new System.Drawing.Size(230, 23);
            this.label104.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label104.Text = "Protect";
            // 
            // parameterText_23
            // 
            this.parameterText_23.Name = "parameterText_23";
            this.parameterText_23.Size = new System.Drawing.Size(80, 23);
            this.parameterText_23.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_23.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed23
            // 
            this.lblParamRed23.Name = "lblParamRed23";
            this.lblParamRed23.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed23.Text = "*";
            this.lblParamRed23.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed23.Visible = false;
            // 
            // label96
            // 
            this.label96.Name = "label96";
            this.label96.Size = new System.Drawing.Size(230, 23);
            this.label96.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label96.Text = "Delay (ms)";
            // 
            // parameterText_24
            // 
            this.parameterText_24.Name = "parameterText_24";
            this.parameterText_24.Size = new System.Drawing.Size(80, 23);
            this.parameterText_24.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_24.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed24
            // 
            this.lblParamRed24.Name = "lblParamRed24";
            this.lblParamRed24.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed24.Text = "*";
            this.lblParamRed24.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed24.Visible = false;
            // 
            // label97
            // 
            this.label97.Name = "label97";
            this.label97.Size = new System.Drawing.Size(230, 23);
            this.label97.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label97.Text = "Short circuit delay (ms)";
            // 
            // parameterText_25
            // 
            this.parameterText_25.Name = "parameterText_25";
            this.parameterText_25.Size = new System.Drawing.Size(80, 23);
            this.parameterText_25.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_25.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed25
            // 
            this.lblParamRed25.Name = "lblParamRed25";
            this.lblParamRed25.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed25.Text = "*";
            this.lblParamRed25.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed25.Visible = false;
            // 
            // tableLayoutPanel28
            // 
            this.tableLayoutPanel28.ColumnCount = 3;
            this.tableLayoutPanel28.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tableLayoutPanel28.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel28.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel28.RowCount = 5;
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel28.Controls.Add(this.lblTitle_tableLayoutPanel28, 0, 0);
            this.tableLayoutPanel28.SetColumnSpan(this.lblTitle_tableLayoutPanel28, 3);
            this.tableLayoutPanel28.Controls.Add(this.label99, 0, 1);
            this.tableLayoutPanel28.Controls.Add(this.parameterText_26, 1, 1);
            this.tableLayoutPanel28.Controls.Add(this.lblParamRed26, 2, 1);
            this.tableLayoutPanel28.Controls.Add(this.label98, 0, 2);
            this.tableLayoutPanel28.Controls.Add(this.parameterText_27, 1, 2);
            this.tableLayoutPanel28.Controls.Add(this.lblParamRed27, 2, 2);
            this.tableLayoutPanel28.Controls.Add(this.label101, 0, 3);
            this.tableLayoutPanel28.Controls.Add(this.parameterText_28, 1, 3);
            this.tableLayoutPanel28.Controls.Add(this.lblParamRed28, 2, 3);
            this.tableLayoutPanel28.Controls.Add(this.label100, 0, 4);
            this.tableLayoutPanel28.Controls.Add(this.parameterText_29, 1, 4);
            this.tableLayoutPanel28.Controls.Add(this.lblParamRed29, 2, 4);
            this.tableLayoutPanel28.Name = "tableLayoutPanel28";
            this.tableLayoutPanel28.Size = new System.Drawing.Size(340, 145);
            // 
            // lblTitle_tableLayoutPanel28
            // 
            this.lblTitle_tableLayoutPanel28.Name = "lblTitle_tableLayoutPanel28";
            this.lblTitle_tableLayoutPanel28.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tableLayoutPanel28.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tableLayoutPanel28.Text = "Balance / sleep";
            // 
            // label99
            // 
            this.label99.Name = "label99";
            this.label99.Size = new System.Drawing.Size(230, 23);
            this.label99.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label99.Text = "Balance start voltage (V)";
            // 
            // parameterText_26
            // 
            this.parameterText_26.Name = "parameterText_26";
            this.parameterText_26.Size = new System.Drawing.Size(80, 23);
            this.parameterText_26.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_26.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed26
            // 
            this.lblParamRed26.Name = "lblParamRed26";
            this.lblParamRed26.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed26.Text = "*";
            this.lblParamRed26.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed26.Visible = false;
            // 
            // label98
            // 
            this.label98.Name = "label98";
            this.label98.Size = new System.Drawing.Size(230, 23);
            this.label98.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label98.Text = "Balance voltage diff (mV)";
            // 
            // parameterText_27
            // 
            this.parameterText_27.Name = "parameterText_27";
            this.parameterText_27.Size = new System.Drawing.Size(80, 23);
            this.parameterText_27.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_27.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed27
            // 
            this.lblParamRed27.Name = "lblParamRed27";
            this.lblParamRed27.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed27.Text = "*";
            this.lblParamRed27.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed27.Visible = false;
            // 
            // label101
            // 
            this.label101.Name = "label101";
            this.label101.Size = new System.Drawing.Size(230, 23);
            this.label101.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label101.Text = "Sleep voltage (V)";
            // 
            // parameterText_28
            // 
            this.parameterText_28.Name = "parameterText_28";
            this.parameterText_28.Size = new System.Drawing.Size(80, 23);
            this.parameterText_28.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_28.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed28
            // 
            this.lblParamRed28.Name = "lblParamRed28";
            this.lblParamRed28.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed28.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed28.Text = "*";
            this.lblParamRed28.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed28.Visible = false;
            // 
            // label100
            // 
            this.label100.Name = "label100";
            this.label100.Size = new System.Drawing.Size(230, 23);
            this.label100.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label100.Text = "Sleep delay (min)";
            // 
            // parameterText_29
            // 
            this.parameterText_29.Name = "parameterText_29";
            this.parameterText_29.Size = new System.Drawing.Size(80, 23);
            this.parameterText_29.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_29.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed29
            // 
            this.lblParamRed29.Name = "lblParamRed29";
            this.lblParamRed29.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed29.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed29.Text = "*";
            this.lblParamRed29.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed29.Visible = false;
            // 
            // tableLayoutPanel30
            // 
            this.tableLayoutPanel30.ColumnCount = 3;
            this.tableLayoutPanel30.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tableLayoutPanel30.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel30.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel30.RowCount = 4;
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel30.Controls.Add(this.lblTitle_tableLayoutPanel30, 0, 0);
            this.tableLayoutPanel30.SetColumnSpan(this.lblTitle_tableLayoutPanel30, 3);
            this.tableLayoutPanel30.Controls.Add(this.label103, 0, 1);
            this.tableLayoutPanel30.Controls.Add(this.parameterText_30, 1, 1);
            this.tableLayoutPanel30.Controls.Add(this.lblParamRed30, 2, 1);
            this.tableLayoutPanel30.Controls.Add(this.label102, 0, 2);
            this.tableLayoutPanel30.Controls.Add(this.parameterText_31, 1, 2);
            this.tableLayoutPanel30.Controls.Add(this.lblParamRed31, 2, 2);
            this.tableLayoutPanel30.Controls.Add(this.label214, 0, 3);
            this.tableLayoutPanel30.Controls.Add(this.parameterText_53, 1, 3);
            this.tableLayoutPanel30.Controls.Add(this.lblParamRed53, 2, 3);
            this.tableLayoutPanel30.Name = "tableLayoutPanel30";
            this.tableLayoutPanel30.Size = new System.Drawing.Size(340, 116);
            // 
            // lblTitle_tableLayoutPanel30
            // 
            this.lblTitle_tableLayoutPanel30.Name = "lblTitle_tableLayoutPanel30";
            this.lblTitle_tableLayoutPanel30.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tableLayoutPanel30.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tableLayoutPanel30.Text = "Full charge / low SOC";
            // 
            // label103
            // 
            this.label103.Name = "label103";
            this.label103.Size = new System.Drawing.Size(230, 23);
            this.label103.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label103.Text = "Full charge voltage (V)";
            // 
            // parameterText_30
            // 
            this.parameterText_30.Name = "parameterText_30";
            this.parameterText_30.Size = new System.Drawing.Size(80, 23);
            this.parameterText_30.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_30.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed30
            // 
            this.lblParamRed30.Name = "lblParamRed30";
            this.lblParamRed30.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed30.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed30.Text = "*";
            this.lblParamRed30.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed30.Visible = false;
            // 
            // label102
            // 
            this.label102.Name = "label102";
            this.label102.Size = new System.Drawing.Size(230, 23);
            this.label102.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label102.Text = "Full charge current (mA)";
            // 
            // parameterText_31
            // 
            this.parameterText_31.Name = "parameterText_31";
            this.parameterText_31.Size = new System.Drawing.Size(80, 23);
            this.parameterText_31.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_31.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed31
            // 
            this.lblParamRed31.Name = "lblParamRed31";
            this.lblParamRed31.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed31.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed31.Text = "*";
            this.lblParamRed31.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed31.Visible = false;
            // 
            // label214
            // 
            this.label214.Name = "label214";
            this.label214.Size = new System.Drawing.Size(230, 23);
            this.label214.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label214.Text = "Low SOC warning (%)";
            // 
            // parameterText_53
            // 
            this.parameterText_53.Name = "parameterText_53";
            this.parameterText_53.Size = new System.Drawing.Size(80, 23);
            this.parameterText_53.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_53.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed53
            // 
            this.lblParamRed53.Name = "lblParamRed53";
            this.lblParamRed53.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed53.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed53.Text = "*";
            this.lblParamRed53.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed53.Visible = false;
            // 
            // tlpParamsHighTemp
            // 
            this.tlpParamsHighTemp.ColumnCount = 3;
            this.tlpParamsHighTemp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tlpParamsHighTemp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tlpParamsHighTemp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tlpParamsHighTemp.RowCount = 7;
            this.tlpParamsHighTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsHighTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsHighTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsHighTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsHighTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsHighTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsHighTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsHighTemp.Controls.Add(this.lblTitle_tlpParamsHighTemp, 0, 0);
            this.tlpParamsHighTemp.Controls.Add(this.checkBox5, 1, 0);
            this.tlpParamsHighTemp.SetColumnSpan(this.checkBox5, 2);
            this.tlpParamsHighTemp.Controls.Add(this.label108, 0, 1);
            this.tlpParamsHighTemp.Controls.Add(this.parameterText_32, 1, 1);
            this.tlpParamsHighTemp.Controls.Add(this.lblParamRed32, 2, 1);
            this.tlpParamsHighTemp.Controls.Add(this.label112, 0, 2);
            this.tlpParamsHighTemp.Controls.Add(this.parameterText_33, 1, 2);
            this.tlpParamsHighTemp.Controls.Add(this.lblParamRed33, 2, 2);
            this.tlpParamsHighTemp.Controls.Add(this.label113, 0, 3);
            this.tlpParamsHighTemp.Controls.Add(this.parameterText_34, 1, 3);
            this.tlpParamsHighTemp.Controls.Add(this.lblParamRed34, 2, 3);
            this.tlpParamsHighTemp.Controls.Add(this.label114, 0, 4);
            this.tlpParamsHighTemp.Controls.Add(this.parameterText_35, 1, 4);
            this.tlpParamsHighTemp.Controls.Add(this.lblParamRed35, 2, 4);
            this.tlpParamsHighTemp.Controls.Add(this.label115, 0, 5);
            this.tlpParamsHighTemp.Controls.Add(this.parameterText_36, 1, 5);
            this.tlpParamsHighTemp.Controls.Add(this.lblParamRed36, 2, 5);
            this.tlpParamsHighTemp.Controls.Add(this.label116, 0, 6);
            this.tlpParamsHighTemp.Controls.Add(this.parameterText_37, 1, 6);
            this.tlpParamsHighTemp.Controls.Add(this.lblParamRed37, 2, 6);
            this.tlpParamsHighTemp.Name = "tlpParamsHighTemp";
            this.tlpParamsHighTemp.Size = new System.Drawing.Size(340, 203);
            // 
            // lblTitle_tlpParamsHighTemp
            // 
            this.lblTitle_tlpParamsHighTemp.Name = "lblTitle_tlpParamsHighTemp";
            this.lblTitle_tlpParamsHighTemp.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tlpParamsHighTemp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tlpParamsHighTemp.Text = "Charge high temperature (℃)";
            // 
            // checkBox5
            // 
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.Size = new System.Drawing.Size(74, 23);
            this.checkBox5.Text = "Enable";
            // 
            // label108
            // 
            this.label108.Name = "label108";
            this.label108.Size = new System.Drawing.Size(230, 23);
            this.label108.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label108.Text = "Warning";
            // 
            // parameterText_32
            // 
            this.parameterText_32.Name = "parameterText_32";
            this.parameterText_32.Size = new System.Drawing.Size(80, 23);
            this.parameterText_32.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_32.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed32
            // 
            this.lblParamRed32.Name = "lblParamRed32";
            this.lblParamRed32.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed32.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed32.Text = "*";
            this.lblParamRed32.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed32.Visible = false;
            // 
            // label112
            // 
            this.label112.Name = "label112";
            this.label112.Size = new System.Drawing.Size(230, 23);
            this.label112.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label112.Text = "Protect";
            // 
            // parameterText_33
            // 
            this.parameterText_33.Name = "parameterText_33";
            this.parameterText_33.Size = new System.Drawing.Size(80, 23);
            this.parameterText_33.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_33.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed33
            // 
            this.lblParamRed33.Name = "lblParamRed33";
            this.lblParamRed33.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed33.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed33.Text = "*";
            this.lblParamRed33.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed33.Visible = false;
            // 
            // label113
            // 
            this.label113.Name = "label113";
            this.label113.Size = new System.Drawing.Size(230, 23);
            this.label113.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label113.Text = "Recovery";
            // 
            // parameterText_34
            // 
            this.parameterText_34.Name = "parameterText_34";
            this.parameterText_34.Size = new System.Drawing.Size(80, 23);
            this.parameterText_34.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_34.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed34
            // 
            this.lblParamRed34.Name = "lblParamRed34";
            this.lblParamRed34.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed34.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed34.Text = "*";
            this.lblParamRed34.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed34.Visible = false;
            // 
            // label114
            // 
            this.label114.Name = "label114";
            this.label114.Size = new System.Drawing.Size(230, 23);
            this.label114.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label114.Text = "Discharge high Warning";
            // 
            // parameterText_35
            // 
            this.parameterText_35.Name = "parameterText_35";
            this.parameterText_35.Size = new System.Drawing.Size(80, 23);
            this.parameterText_35.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_35.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed35
            // 
            this.lblParamRed35.Name = "lblParamRed35";
            this.lblParamRed35.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed35.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed35.Text = "*";
            this.lblParamRed35.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed35.Visible = false;
            // 
            // label115
            // 
            this.label115.Name = "label115";
            this.label115.Size = new System.Drawing.Size(230, 23);
            this.label115.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label115.Text = "Discharge high Protect";
            // 
            // parameterText_36
            // 
            this.parameterText_36.Name = "parameterText_36";
            this.parameterText_36.Size = new System.Drawing.Size(80, 23);
            this.parameterText_36.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_36.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed36
            // 
            this.lblParamRed36.Name = "lblParamRed36";
            this.lblParamRed36.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed36.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed36.Text = "*";
            this.lblParamRed36.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed36.Visible = false;
            // 
            // label116
            // 
            this.label116.Name = "label116";
            this.label116.Size = new System.Drawing.Size(230, 23);
            this.label116.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label116.Text = "Discharge high Recovery";
            // 
            // parameterText_37
            // 
            this.parameterText_37.Name = "parameterText_37";
            this.parameterText_37.Size = new System.Drawing.Size(80, 23);
            this.parameterText_37.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_37.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed37
            // 
            this.lblParamRed37.Name = "lblParamRed37";
            this.lblParamRed37.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed37.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed37.Text = "*";
            this.lblParamRed37.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed37.Visible = false;
            // 
            // tlpParamsLowTemp
            // 
            this.tlpParamsLowTemp.ColumnCount = 3;
            this.tlpParamsLowTemp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tlpParamsLowTemp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tlpParamsLowTemp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tlpParamsLowTemp.RowCount = 7;
            this.tlpParamsLowTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsLowTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsLowTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsLowTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsLowTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsLowTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsLowTemp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpParamsLowTemp.Controls.Add(this.lblTitle_tlpParamsLowTemp, 0, 0);
            this.tlpParamsLowTemp.Controls.Add(this.checkBox6, 1, 0);
            this.tlpParamsLowTemp.SetColumnSpan(this.checkBox6, 2);
            this.tlpParamsLowTemp.Controls.Add(this.label120, 0, 1);
            this.tlpParamsLowTemp.Controls.Add(this.parameterText_38, 1, 1);
            this.tlpParamsLowTemp.Controls.Add(this.lblParamRed38, 2, 1);
            this.tlpParamsLowTemp.Controls.Add(this.label121, 0, 2);
            this.tlpParamsLowTemp.Controls.Add(this.parameterText_39, 1, 2);
            this.tlpParamsLowTemp.Controls.Add(this.lblParamRed39, 2, 2);
            this.tlpParamsLowTemp.Controls.Add(this.label122, 0, 3);
            this.tlpParamsLowTemp.Controls.Add(this.parameterText_40, 1, 3);
            this.tlpParamsLowTemp.Controls.Add(this.lblParamRed40, 2, 3);
            this.tlpParamsLowTemp.Controls.Add(this.label117, 0, 4);
            this.tlpParamsLowTemp.Controls.Add(this.parameterText_41, 1, 4);
            this.tlpParamsLowTemp.Controls.Add(this.lblParamRed41, 2, 4);
            this.tlpParamsLowTemp.Controls.Add(this.label118, 0, 5);
            this.tlpParamsLowTemp.Controls.Add(this.parameterText_42, 1, 5);
            this.tlpParamsLowTemp.Controls.Add(this.lblParamRed42, 2, 5);
            this.tlpParamsLowTemp.Controls.Add(this.label119, 0, 6);
            this.tlpParamsLowTemp.Controls.Add(this.parameterText_43, 1, 6);
            this.tlpParamsLowTemp.Controls.Add(this.lblParamRed43, 2, 6);
            this.tlpParamsLowTemp.Name = "tlpParamsLowTemp";
            this.tlpParamsLowTemp.Size = new System.Drawing.Size(340, 203);
            // 
            // lblTitle_tlpParamsLowTemp
            // 
            this.lblTitle_tlpParamsLowTemp.Name = "lblTitle_tlpParamsLowTemp";
            this.lblTitle_tlpParamsLowTemp.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tlpParamsLowTemp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tlpParamsLowTemp.Text = "Charge low temperature (℃)";
            // 
            // checkBox6
            // 
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.Size = new System.Drawing.Size(74, 23);
            this.checkBox6.Text = "Enable";
            // 
            // label120
            // 
            this.label120.Name = "label120";
            this.label120.Size = new System.Drawing.Size(230, 23);
            this.label120.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label120.Text = "Warning";
            // 
            // parameterText_38
            // 
            this.parameterText_38.Name = "parameterText_38";
            this.parameterText_38.Size = new System.Drawing.Size(80, 23);
            this.parameterText_38.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_38.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed38
            // 
            this.lblParamRed38.Name = "lblParamRed38";
            this.lblParamRed38.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed38.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed38.Text = "*";
            this.lblParamRed38.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed38.Visible = false;
            // 
            // label121
            // 
            this.label121.Name = "label121";
            this.label121.Size = new System.Drawing.Size(230, 23);
            this.label121.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label121.Text = "Protect";
            // 
            // parameterText_39
            // 
            this.parameterText_39.Name = "parameterText_39";
            this.parameterText_39.Size = new System.Drawing.Size(80, 23);
            this.parameterText_39.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_39.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed39
            // 
            this.lblParamRed39.Name = "lblParamRed39";
            this.lblParamRed39.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed39.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed39.Text = "*";
            this.lblParamRed39.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed39.Visible = false;
            // 
            // label122
            // 
            this.label122.Name = "label122";
            this.label122.Size = new System.Drawing.Size(230, 23);
            this.label122.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label122.Text = "Recovery";
            // 
            // parameterText_40
            // 
            this.parameterText_40.Name = "parameterText_40";
            this.parameterText_40.Size = new System.Drawing.Size(80, 23);
            this.parameterText_40.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_40.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed40
            // 
            this.lblParamRed40.Name = "lblParamRed40";
            this.lblParamRed40.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed40.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed40.Text = "*";
            this.lblParamRed40.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed40.Visible = false;
            // 
            // label117
            // 
            this.label117.Name = "label117";
            this.label117.Size = new System.Drawing.Size(230, 23);
            this.label117.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label117.Text = "Discharge low Warning";
            // 
            // parameterText_41
            // 
            this.parameterText_41.Name = "parameterText_41";
            this.parameterText_41.Size = new System.Drawing.Size(80, 23);
            this.parameterText_41.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_41.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed41
            // 
            this.lblParamRed41.Name = "lblParamRed41";
            this.lblParamRed41.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed41.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed41.Text = "*";
            this.lblParamRed41.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed41.Visible = false;
            // 
            // label118
            // 
            this.label118.Name = "label118";
            this.label118.Size = new System.Drawing.Size(230, 23);
            this.label118.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label118.Text = "Discharge low Protect";
            // 
            // parameterText_42
            // 
            this.parameterText_42.Name = "parameterText_42";
            this.parameterText_42.Size = new System.Drawing.Size(80, 23);
            this.parameterText_42.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_42.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed42
            // 
            this.lblParamRed42.Name = "lblParamRed42";
            this.lblParamRed42.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed42.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed42.Text = "*";
            this.lblParamRed42.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed42.Visible = false;
            // 
            // label119
            // 
            this.label119.Name = "label119";
            this.label119.Size = new System.Drawing.Size(230, 23);
            this.label119.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label119.Text = "Discharge low Recovery";
            // 
            // parameterText_43
            // 
            this.parameterText_43.Name = "parameterText_43";
            this.parameterText_43.Size = new System.Drawing.Size(80, 23);
            this.parameterText_43.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_43.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed43
            // 
            this.lblParamRed43.Name = "lblParamRed43";
            this.lblParamRed43.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed43.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed43.Text = "*";
            this.lblParamRed43.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed43.Visible = false;
            // 
            // tableLayoutPanel24
            // 
            this.tableLayoutPanel24.ColumnCount = 3;
            this.tableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel24.RowCount = 4;
            this.tableLayoutPanel24.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel24.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel24.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel24.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel24.Controls.Add(this.lblTitle_tableLayoutPanel24, 0, 0);
            this.tableLayoutPanel24.Controls.Add(this.checkBox9, 1, 0);
            this.tableLayoutPanel24.SetColumnSpan(this.checkBox9, 2);
            this.tableLayoutPanel24.Controls.Add(this.label206, 0, 1);
            this.tableLayoutPanel24.Controls.Add(this.parameterText_44, 1, 1);
            this.tableLayoutPanel24.Controls.Add(this.lblParamRed44, 2, 1);
            this.tableLayoutPanel24.Controls.Add(this.label207, 0, 2);
            this.tableLayoutPanel24.Controls.Add(this.parameterText_45, 1, 2);
            this.tableLayoutPanel24.Controls.Add(this.lblParamRed45, 2, 2);
            this.tableLayoutPanel24.Controls.Add(this.label208, 0, 3);
            this.tableLayoutPanel24.Controls.Add(this.parameterText_46, 1, 3);
            this.tableLayoutPanel24.Controls.Add(this.lblParamRed46, 2, 3);
            this.tableLayoutPanel24.Name = "tableLayoutPanel24";
            this.tableLayoutPanel24.Size = new System.Drawing.Size(340, 116);
            // 
            // lblTitle_tableLayoutPanel24
            // 
            this.lblTitle_tableLayoutPanel24.Name = "lblTitle_tableLayoutPanel24";
            this.lblTitle_tableLayoutPanel24.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tableLayoutPanel24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tableLayoutPanel24.Text = "MOS high temperature (℃)";
            // 
            // checkBox9
            // 
            this.checkBox9.Name = "checkBox9";
            this.checkBox9.Size = new System.Drawing.Size(74, 23);
            this.checkBox9.Text = "Enable";
            // 
            // label206
            // 
            this.label206.Name = "label206";
            this.label206.Size = new System.Drawing.Size(230, 23);
            this.label206.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label206.Text = "Warning";
            // 
            // parameterText_44
            // 
            this.parameterText_44.Name = "parameterText_44";
            this.parameterText_44.Size = new System.Drawing.Size(80, 23);
            this.parameterText_44.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_44.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed44
            // 
            this.lblParamRed44.Name = "lblParamRed44";
            this.lblParamRed44.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed44.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed44.Text = "*";
            this.lblParamRed44.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed44.Visible = false;
            // 
            // label207
            // 
            this.label207.Name = "label207";
            this.label207.Size = new System.Drawing.Size(230, 23);
            this.label207.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label207.Text = "Protect";
            // 
            // parameterText_45
            // 
            this.parameterText_45.Name = "parameterText_45";
            this.parameterText_45.Size = new System.Drawing.Size(80, 23);
            this.parameterText_45.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_45.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed45
            // 
            this.lblParamRed45.Name = "lblParamRed45";
            this.lblParamRed45.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed45.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed45.Text = "*";
            this.lblParamRed45.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed45.Visible = false;
            // 
            // label208
            // 
            this.label208.Name = "label208";
            this.label208.Size = new System.Drawing.Size(230, 23);
            this.label208.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label208.Text = "Recovery";
            // 
            // parameterText_46
            // 
            this.parameterText_46.Name = "parameterText_46";
            this.parameterText_46.Size = new System.Drawing.Size(80, 23);
            this.parameterText_46.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_46.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed46
            // 
            this.lblParamRed46.Name = "lblParamRed46";
            this.lblParamRed46.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed46.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed46.Text = "*";
            this.lblParamRed46.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed46.Visible = false;
            // 
            // tableLayoutPanel26
            // 
            this.tableLayoutPanel26.ColumnCount = 3;
            this.tableLayoutPanel26.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.tableLayoutPanel26.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel26.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel26.RowCount = 7;
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel26.Controls.Add(this.lblTitle_tableLayoutPanel26, 0, 0);
            this.tableLayoutPanel26.Controls.Add(this.checkBox10, 1, 0);
            this.tableLayoutPanel26.SetColumnSpan(this.checkBox10, 2);
            this.tableLayoutPanel26.Controls.Add(this.label137, 0, 1);
            this.tableLayoutPanel26.Controls.Add(this.parameterText_47, 1, 1);
            this.tableLayoutPanel26.Controls.Add(this.lblParamRed47, 2, 1);
            this.tableLayoutPanel26.Controls.Add(this.label138, 0, 2);
            this.tableLayoutPanel26.Controls.Add(this.parameterText_48, 1, 2);
            this.tableLayoutPanel26.Controls.Add(this.lblParamRed48, 2, 2);
            this.tableLayoutPanel26.Controls.Add(this.label139, 0, 3);
            this.tableLayoutPanel26.Controls.Add(this.parameterText_49, 1, 3);
            this.tableLayoutPanel26.Controls.Add(this.lblParamRed49, 2, 3);
            this.tableLayoutPanel26.Controls.Add(this.label135, 0, 4);
            this.tableLayoutPanel26.Controls.Add(this.parameterText_50, 1, 4);
            this.tableLayoutPanel26.Controls.Add(this.lblParamRed50, 2, 4);
            this.tableLayoutPanel26.Controls.Add(this.label136, 0, 5);
            this.tableLayoutPanel26.Controls.Add(this.parameterText_51, 1, 5);
            this.tableLayoutPanel26.Controls.Add(this.lblParamRed51, 2, 5);
            this.tableLayoutPanel26.Controls.Add(this.label141, 0, 6);
            this.tableLayoutPanel26.Controls.Add(this.parameterText_52, 1, 6);
            this.tableLayoutPanel26.Controls.Add(this.lblParamRed52, 2, 6);
            this.tableLayoutPanel26.Name = "tableLayoutPanel26";
            this.tableLayoutPanel26.Size = new System.Drawing.Size(340, 203);
            // 
            // lblTitle_tableLayoutPanel26
            // 
            this.lblTitle_tableLayoutPanel26.Name = "lblTitle_tableLayoutPanel26";
            this.lblTitle_tableLayoutPanel26.Size = new System.Drawing.Size(230, 23);
            this.lblTitle_tableLayoutPanel26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle_tableLayoutPanel26.Text = "Ambient low temperature (℃)";
            // 
            // checkBox10
            // 
            this.checkBox10.Name = "checkBox10";
            this.checkBox10.Size = new System.Drawing.Size(74, 23);
            this.checkBox10.Text = "Enable";
            // 
            // label137
            // 
            this.label137.Name = "label137";
            this.label137.Size = new System.Drawing.Size(230, 23);
            this.label137.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label137.Text = "Warning";
            // 
            // parameterText_47
            // 
            this.parameterText_47.Name = "parameterText_47";
            this.parameterText_47.Size = new System.Drawing.Size(80, 23);
            this.parameterText_47.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_47.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed47
            // 
            this.lblParamRed47.Name = "lblParamRed47";
            this.lblParamRed47.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed47.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed47.Text = "*";
            this.lblParamRed47.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed47.Visible = false;
            // 
            // label138
            // 
            this.label138.Name = "label138";
            this.label138.Size = new System.Drawing.Size(230, 23);
            this.label138.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label138.Text = "Protect";
            // 
            // parameterText_48
            // 
            this.parameterText_48.Name = "parameterText_48";
            this.parameterText_48.Size = new System.Drawing.Size(80, 23);
            this.parameterText_48.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_48.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed48
            // 
            this.lblParamRed48.Name = "lblParamRed48";
            this.lblParamRed48.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed48.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed48.Text = "*";
            this.lblParamRed48.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed48.Visible = false;
            // 
            // label139
            // 
            this.label139.Name = "label139";
            this.label139.Size = new System.Drawing.Size(230, 23);
            this.label139.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label139.Text = "Recovery";
            // 
            // parameterText_49
            // 
            this.parameterText_49.Name = "parameterText_49";
            this.parameterText_49.Size = new System.Drawing.Size(80, 23);
            this.parameterText_49.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_49.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed49
            // 
            this.lblParamRed49.Name = "lblParamRed49";
            this.lblParamRed49.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed49.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed49.Text = "*";
            this.lblParamRed49.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed49.Visible = false;
            // 
            // label135
            // 
            this.label135.Name = "label135";
            this.label135.Size = new System.Drawing.Size(230, 23);
            this.label135.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label135.Text = "Ambient high Warning";
            // 
            // parameterText_50
            // 
            this.parameterText_50.Name = "parameterText_50";
            this.parameterText_50.Size = new System.Drawing.Size(80, 23);
            this.parameterText_50.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_50.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed50
            // 
            this.lblParamRed50.Name = "lblParamRed50";
            this.lblParamRed50.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed50.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed50.Text = "*";
            this.lblParamRed50.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed50.Visible = false;
            // 
            // label136
            // 
            this.label136.Name = "label136";
            this.label136.Size = new System.Drawing.Size(230, 23);
            this.label136.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label136.Text = "Ambient high Protect";
            // 
            // parameterText_51
            // 
            this.parameterText_51.Name = "parameterText_51";
            this.parameterText_51.Size = new System.Drawing.Size(80, 23);
            this.parameterText_51.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_51.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed51
            // 
            this.lblParamRed51.Name = "lblParamRed51";
            this.lblParamRed51.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed51.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed51.Text = "*";
            this.lblParamRed51.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed51.Visible = false;
            // 
            // label141
            // 
            this.label141.Name = "label141";
            this.label141.Size = new System.Drawing.Size(230, 23);
            this.label141.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label141.Text = "Ambient high Recovery";
            // 
            // parameterText_52
            // 
            this.parameterText_52.Name = "parameterText_52";
            this.parameterText_52.Size = new System.Drawing.Size(80, 23);
            this.parameterText_52.TextChanged += new System.EventHandler(this.parameterCmbx_TextChanged);
            this.parameterText_52.SelectionChangeCommitted += new System.EventHandler(this.parameterCmbx_SelectionChangeCommitted);
            // 
            // lblParamRed52
            // 
            this.lblParamRed52.Name = "lblParamRed52";
            this.lblParamRed52.Size = new System.Drawing.Size(12, 23);
            this.lblParamRed52.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblParamRed52.Text = "*";
            this.lblParamRed52.ForeColor = System.Drawing.Color.Red;
            this.lblParamRed52.Visible = false;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.tbpnlSysSetting);
            this.tabPage1.Location = new System.Drawing.Point(0, 0);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(1040, 645);
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.UseVisualStyleBackColor = true;
            this.tabPage1.Text = "系统设置";
            this.tabPage1.AutoScroll = true;
            // 
            // tbpnlSysSetting
            // 
            this.tbpnlSysSetting.ColumnCount = 3;
            this.tbpnlSysSetting.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 336F));
            this.tbpnlSysSetting.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 336F));
            this.tbpnlSysSetting.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 336F));
            this.tbpnlSysSetting.RowCount = 4;
            this.tbpnlSysSetting.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 181F));
            this.tbpnlSysSetting.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tbpnlSysSetting.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 154F));
            this.tbpnlSysSetting.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 173F));
            this.tbpnlSysSetting.Controls.Add(this.groupBox34, 0, 0);
            this.tbpnlSysSetting.Controls.Add(this.grpbxSetting, 1, 0);
            this.tbpnlSysSetting.Controls.Add(this.groupBox3, 2, 0);
            this.tbpnlSysSetting.Controls.Add(this.groupBox33, 0, 1);
            this.tbpnlSysSetting.Controls.Add(this.groupBox19, 1, 1);
            this.tbpnlSysSetting.Controls.Add(this.grpbxIP, 2, 1);
            this.tbpnlSysSetting.Controls.Add(this.grpCurr, 0, 2);
            this.tbpnlSysSetting.Controls.Add(this.grpVolt, 1, 2);
            this.tbpnlSysSetting.Controls.Add(this.groupBox20, 2, 2);
            this.tbpnlSysSetting.Controls.Add(this.groupBox21, 0, 3);
            this.tbpnlSysSetting.Controls.Add(this.groupBox22, 1, 3);
            this.tbpnlSysSetting.Location = new System.Drawing.Point(6, 6);
            this.tbpnlSysSetting.Name = "tbpnlSysSetting";
            this.tbpnlSysSetting.Size = new System.Drawing.Size(1008, 658);
            // 
            // groupBox34
            // 
            this.groupBox34.Controls.Add(this.lblCapAdminPwd);
            this.groupBox34.Controls.Add(this.txt_AdminPwd);
            this.groupBox34.Controls.Add(this.btnClearPwd);
            this.groupBox34.Controls.Add(this.btn_ModifyPwd);
            this.groupBox34.Controls.Add(this.picLock);
            this.groupBox34.Controls.Add(this.lblHandShake);
            this.groupBox34.Controls.Add(this.chkHandShake);
            this.groupBox34.Controls.Add(this.txtCode);
            this.groupBox34.Controls.Add(this.btnCreate);
            this.groupBox34.Controls.Add(this.txtExcelPwd);
            this.groupBox34.Controls.Add(this.btnExcelPwdCreate);
            this.groupBox34.Controls.Add(this.textBox68);
            this.groupBox34.Name = "groupBox34";
            this.groupBox34.Size = new System.Drawing.Size(330, 175);
            this.groupBox34.Text = "Login";
            // 
            // lblCapAdminPwd
            // 
            this.lblCapAdminPwd.Location = new System.Drawing.Point(6, 20);
            this.lblCapAdminPwd.Name = "lblCapAdminPwd";
            this.lblCapAdminPwd.Size = new System.Drawing.Size(70, 23);
            this.lblCapAdminPwd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapAdminPwd.Text = "Password";
            // 
            // txt_AdminPwd
            // 
            this.txt_AdminPwd.Location = new System.Drawing.Point(82, 20);
            this.txt_AdminPwd.Name = "txt_AdminPwd";
            this.txt_AdminPwd.Size = new System.Drawing.Size(150, 23);
            this.txt_AdminPwd.PasswordChar = '*';
            this.txt_AdminPwd.TextChanged += new System.EventHandler(this.txt_AdminPwd_TextChanged);
            // 
            // btnClearPwd
            // 
            this.btnClearPwd.Location = new System.Drawing.Point(238, 20);
            this.btnClearPwd.Name = "btnClearPwd";
            this.btnClearPwd.Size = new System.Drawing.Size(75, 27);
            this.btnClearPwd.UseVisualStyleBackColor = true;
            this.btnClearPwd.Text = "Clear";
            this.btnClearPwd.Click += new System.EventHandler(this.btnClearPwd_Click);
            // 
            // btn_ModifyPwd
            // 
            this.btn_ModifyPwd.Location = new System.Drawing.Point(6, 51);
            this.btn_ModifyPwd.Name = "btn_ModifyPwd";
            this.btn_ModifyPwd.Size = new System.Drawing.Size(123, 27);
            this.btn_ModifyPwd.UseVisualStyleBackColor = true;
            this.btn_ModifyPwd.Text = "Modify password";
            this.btn_ModifyPwd.Click += new System.EventHandler(this.btn_ModifyPwd_Click);
            // 
            // picLock
            // 
            this.picLock.Location = new System.Drawing.Point(135, 51);
            this.picLock.Name = "picLock";
            this.picLock.Size = new System.Drawing.Size(24, 24);
            this.picLock.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lblHandShake
            // 
            this.lblHandShake.Location = new System.Drawing.Point(165, 51);
            this.lblHandShake.Name = "lblHandShake";
            this.lblHandShake.Size = new System.Drawing.Size(80, 23);
            this.lblHandShake.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHandShake.Text = "Handshake";
            this.lblHandShake.Visible = false;
            // 
            // chkHandShake
            // 
            this.chkHandShake.Location = new System.Drawing.Point(251, 51);
            this.chkHandShake.Name = "chkHandShake";
            this.chkHandShake.Size = new System.Drawing.Size(32, 23);
            this.chkHandShake.Text = "";
            this.chkHandShake.Visible = false;
            // 
            // txtCode
            // 
            this.txtCode.Location = new System.Drawing.Point(6, 82);
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(100, 23);
            this.txtCode.Visible = false;
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(112, 82);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(75, 27);
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Text = "Create";
            this.btnCreate.Visible = false;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // txtExcelPwd
            // 
            this.txtExcelPwd.Location = new System.Drawing.Point(6, 113);
            this.txtExcelPwd.Name = "txtExcelPwd";
            this.txtExcelPwd.Size = new System.Drawing.Size(100, 23);
            this.txtExcelPwd.Visible = false;
            // 
            // btnExcelPwdCreate
            // 
            this.btnExcelPwdCreate.Location = new System.Drawing.Point(112, 113);
            this.btnExcelPwdCreate.Name = "btnExcelPwdCreate";
            this.btnExcelPwdCreate.Size = new System.Drawing.Size(116, 27);
            this.btnExcelPwdCreate.UseVisualStyleBackColor = true;
            this.btnExcelPwdCreate.Text = "Excel password";
            this.btnExcelPwdCreate.Visible = false;
            this.btnExcelPwdCreate.Click += new System.EventHandler(this.btnExcelPwdCreate_Click);
            // 
            // textBox68
            // 
            this.textBox68.Location = new System.Drawing.Point(6, 144);
            this.textBox68.Name = "textBox68";
            this.textBox68.Size = new System.Drawing.Size(100, 23);
            // 
            // grpbxSetting
            // 
            this.grpbxSetting.Name = "grpbxSetting";
            this.grpbxSetting.Size = new System.Drawing.Size(330, 105);
            this.grpbxSetting.Text = "Settings";
            this.grpbxSetting.Visible = false;
            // 
            // chkAutoClearInput
            // 
            this.chkAutoClearInput.Location = new System.Drawing.Point(6, 136);
            this.chkAutoClearInput.Name = "chkAutoClearInput";
            this.chkAutoClearInput.Size = new System.Drawing.Size(109, 23);
            this.chkAutoClearInput.Text = "Clear input";
            this.chkAutoClearInput.CheckedChanged += new System.EventHandler(this.chkAppSetting_CheckedChanged);
            // 
            // chkIsBmsNotRepeat
            // 
            this.chkIsBmsNotRepeat.Location = new System.Drawing.Point(87, 49);
            this.chkIsBmsNotRepeat.Name = "chkIsBmsNotRepeat";
            this.chkIsBmsNotRepeat.Size = new System.Drawing.Size(151, 23);
            this.chkIsBmsNotRepeat.Text = "BMS S/N no repeat";
            this.chkIsBmsNotRepeat.CheckedChanged += new System.EventHandler(this.chkAppSetting_CheckedChanged);
            // 
            // chkPackSnNoRepeat
            // 
            this.chkPackSnNoRepeat.Location = new System.Drawing.Point(133, 107);
            this.chkPackSnNoRepeat.Name = "chkPackSnNoRepeat";
            this.chkPackSnNoRepeat.Size = new System.Drawing.Size(158, 23);
            this.chkPackSnNoRepeat.Text = "Pack S/N no repeat";
            this.chkPackSnNoRepeat.CheckedChanged += new System.EventHandler(this.chkAppSetting_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btn_ReadBatteryCapacity);
            this.groupBox3.Controls.Add(this.textBox71);
            this.groupBox3.Controls.Add(this.textBox70);
            this.groupBox3.Controls.Add(this.textBox8);
            this.groupBox3.Controls.Add(this.GrpChargedischargeratio);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(330, 172);
            this.groupBox3.Text = "Capacity";
            this.groupBox3.Enabled = false;
            // 
            // btn_ReadBatteryCapacity
            // 
            this.btn_ReadBatteryCapacity.Location = new System.Drawing.Point(6, 20);
            this.btn_ReadBatteryCapacity.Name = "btn_ReadBatteryCapacity";
            this.btn_ReadBatteryCapacity.Size = new System.Drawing.Size(109, 27);
            this.btn_ReadBatteryCapacity.UseVisualStyleBackColor = true;
            this.btn_ReadBatteryCapacity.Text = "Read capacity";
            this.btn_ReadBatteryCapacity.Click += new System.EventHandler(this.btn_ReadBatteryCapacity_Click);
            // 
            // textBox71
            // 
            this.textBox71.Location = new System.Drawing.Point(6, 51);
            this.textBox71.Name = "textBox71";
            this.textBox71.Size = new System.Drawing.Size(60, 23);
            // 
            // textBox70
            // 
            this.textBox70.Location = new System.Drawing.Point(72, 51);
            this.textBox70.Name = "textBox70";
            this.textBox70.Size = new System.Drawing.Size(60, 23);
            // 
            // textBox8
            // 
            this.textBox8.Location = new System.Drawing.Point(138, 51);
            this.textBox8.Name = "textBox8";
            this.textBox8.Size = new System.Drawing.Size(60, 23);
            // 
            // GrpChargedischargeratio
            // 
            this.GrpChargedischargeratio.Controls.Add(this.lblCapCorrect);
            this.GrpChargedischargeratio.Controls.Add(this.textBox2);
            this.GrpChargedischargeratio.Controls.Add(this.button3);
            this.GrpChargedischargeratio.Controls.Add(this.button1);
            this.GrpChargedischargeratio.Controls.Add(this.lblCapTheory);
            this.GrpChargedischargeratio.Controls.Add(this.textBox3);
            this.GrpChargedischargeratio.Controls.Add(this.button4);
            this.GrpChargedischargeratio.Controls.Add(this.button2);
            this.GrpChargedischargeratio.Location = new System.Drawing.Point(6, 78);
            this.GrpChargedischargeratio.Name = "GrpChargedischargeratio";
            this.GrpChargedischargeratio.Size = new System.Drawing.Size(310, 86);
            this.GrpChargedischargeratio.Text = "Ratio";
            this.GrpChargedischargeratio.Enter += new System.EventHandler(this.GrpChargedischargeratio_Enter);
            // 
            // lblCapCorrect
            // 
            this.lblCapCorrect.Location = new System.Drawing.Point(6, 20);
            this.lblCapCorrect.Name = "lblCapCorrect";
            this.lblCapCorrect.Size = new System.Drawing.Size(80, 23);
            this.lblCapCorrect.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapCorrect.Text = "Correction";
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(92, 20);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(60, 23);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(158, 20);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(55, 27);
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Text = "Read";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(219, 20);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(55, 27);
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Text = "Write";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // lblCapTheory
            // 
            this.lblCapTheory.Location = new System.Drawing.Point(6, 51);
            this.lblCapTheory.Name = "lblCapTheory";
            this.lblCapTheory.Size = new System.Drawing.Size(80, 23);
            this.lblCapTheory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapTheory.Text = "Theoretical";
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(92, 51);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(60, 23);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(158, 51);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(55, 27);
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Text = "Read";
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(219, 51);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(55, 27);
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Text = "Write";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // groupBox33
            // 
            this.groupBox33.Controls.Add(this.button5);
            this.groupBox33.Controls.Add(this.button6);
            this.groupBox33.Controls.Add(this.button7);
            this.groupBox33.Controls.Add(this.textBox7);
            this.groupBox33.Controls.Add(this.textBox6);
            this.groupBox33.Controls.Add(this.comboBox2);
            this.groupBox33.Controls.Add(this.button11);
            this.groupBox33.Controls.Add(this.Button8);
            this.groupBox33.Name = "groupBox33";
            this.groupBox33.Size = new System.Drawing.Size(330, 113);
            this.groupBox33.Text = "Anti-theft";
            this.groupBox33.Enabled = false;
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(6, 20);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(75, 27);
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Text = "On";
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // button6
            // 
            this.button6.Location = new System.Drawing.Point(87, 20);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(75, 27);
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Text = "Off";
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // button7
            // 
            this.button7.Location = new System.Drawing.Point(168, 20);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(75, 27);
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Text = "Read";
            this.button7.Click += new System.EventHandler(this.button7_Click);
            // 
            // textBox7
            // 
            this.textBox7.Location = new System.Drawing.Point(6, 51);
            this.textBox7.Name = "textBox7";
            this.textBox7.Size = new System.Drawing.Size(80, 23);
            // 
            // textBox6
            // 
            this.textBox6.Location = new System.Drawing.Point(92, 51);
            this.textBox6.Name = "textBox6";
            this.textBox6.Size = new System.Drawing.Size(80, 23);
            // 
            // comboBox2
            // 
            this.comboBox2.Location = new System.Drawing.Point(6, 78);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(80, 23);
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.Items.AddRange(new object[] {"", "1", "0"});
            // 
            // button11
            // 
            this.button11.Location = new System.Drawing.Point(92, 78);
            this.button11.Name = "button11";
            this.button11.Size = new System.Drawing.Size(75, 27);
            this.button11.UseVisualStyleBackColor = true;
            this.button11.Text = "Read";
            this.button11.Click += new System.EventHandler(this.button11_Click);
            // 
            // Button8
            // 
            this.Button8.Location = new System.Drawing.Point(173, 78);
            this.Button8.Name = "Button8";
            this.Button8.Size = new System.Drawing.Size(75, 27);
            this.Button8.UseVisualStyleBackColor = true;
            this.Button8.Text = "Write";
            this.Button8.Click += new System.EventHandler(this.Button8_Click);
            // 
            // groupBox19
            // 
            this.groupBox19.Controls.Add(this.lblCapCycleThreshold);
            this.groupBox19.Controls.Add(this.textBox9);
            this.groupBox19.Controls.Add(this.button12);
            this.groupBox19.Controls.Add(this.Button13);
            this.groupBox19.Controls.Add(this.label18);
            this.groupBox19.Controls.Add(this.txtDOD1);
            this.groupBox19.Controls.Add(this.label19);
            this.groupBox19.Controls.Add(this.txtDOD2);
            this.groupBox19.Controls.Add(this.label20);
            this.groupBox19.Controls.Add(this.txtDOD3);
            this.groupBox19.Controls.Add(this.btnDODget);
            this.groupBox19.Controls.Add(this.btnDODset);
            this.groupBox19.Name = "groupBox19";
            this.groupBox19.Size = new System.Drawing.Size(330, 144);
            this.groupBox19.Text = "Cycle / DOD";
            this.groupBox19.Enabled = false;
            // 
            // lblCapCycleThreshold
            // 
            this.lblCapCycleThreshold.Location = new System.Drawing.Point(6, 20);
            this.lblCapCycleThreshold.Name = "lblCapCycleThreshold";
            this.lblCapCycleThreshold.Size = new System.Drawing.Size(110, 23);
            this.lblCapCycleThreshold.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapCycleThreshold.Text = "Cycle threshold";
            // 
            // textBox9
            // 
            this.textBox9.Location = new System.Drawing.Point(122, 20);
            this.textBox9.Name = "textBox9";
            this.textBox9.Size = new System.Drawing.Size(60, 23);
            // 
            // button12
            // 
            this.button12.Location = new System.Drawing.Point(188, 20);
            this.button12.Name = "button12";
            this.button12.Size = new System.Drawing.Size(75, 27);
            this.button12.UseVisualStyleBackColor = true;
            this.button12.Text = "Read";
            this.button12.Click += new System.EventHandler(this.button12_Click);
            // 
            // Button13
            // 
            this.Button13.Location = new System.Drawing.Point(6, 51);
            this.Button13.Name = "Button13";
            this.Button13.Size = new System.Drawing.Size(75, 27);
            this.Button13.UseVisualStyleBackColor = true;
            this.Button13.Text = "Write";
            this.Button13.Click += new System.EventHandler(this.Button13_Click);
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(6, 82);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(60, 23);
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label18.Text = "DOD 1";
            this.label18.Visible = false;
            // 
            // txtDOD1
            // 
            this.txtDOD1.Location = new System.Drawing.Point(72, 82);
            this.txtDOD1.Name = "txtDOD1";
            this.txtDOD1.Size = new System.Drawing.Size(60, 23);
            this.txtDOD1.Visible = false;
            // 
            // label19
            // 
            this.label19.Location = new System.Drawing.Point(138, 82);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(60, 23);
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label19.Text = "DOD 2";
            this.label19.Visible = false;
            // 
            // txtDOD2
            // 
            this.txtDOD2.Location = new System.Drawing.Point(204, 82);
            this.txtDOD2.Name = "txtDOD2";
            this.txtDOD2.Size = new System.Drawing.Size(60, 23);
            this.txtDOD2.Visible = false;
            // 
            // label20
            // 
            this.label20.Location = new System.Drawing.Point(6, 109);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(60, 23);
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label20.Text = "DOD 3";
            this.label20.Visible = false;
            // 
            // txtDOD3
            // 
            this.txtDOD3.Location = new System.Drawing.Point(72, 109);
            this.txtDOD3.Name = "txtDOD3";
            this.txtDOD3.Size = new System.Drawing.Size(60, 23);
            this.txtDOD3.Visible = false;
            // 
            // btnDODget
            // 
            this.btnDODget.Location = new System.Drawing.Point(138, 109);
            this.btnDODget.Name = "btnDODget";
            this.btnDODget.Size = new System.Drawing.Size(75, 27);
            this.btnDODget.UseVisualStyleBackColor = true;
            this.btnDODget.Text = "Read";
            this.btnDODget.Visible = false;
            this.btnDODget.Click += new System.EventHandler(this.button14_Click);
            // 
            // btnDODset
            // 
            this.btnDODset.Location = new System.Drawing.Point(219, 109);
            this.btnDODset.Name = "btnDODset";
            this.btnDODset.Size = new System.Drawing.Size(75, 27);
            this.btnDODset.UseVisualStyleBackColor = true;
            this.btnDODset.Text = "Write";
            this.btnDODset.Visible = false;
            this.btnDODset.Click += new System.EventHandler(this.button15_Click);
            // 
            // grpbxIP
            // 
            this.grpbxIP.Controls.Add(this.txtip1);
            this.grpbxIP.Controls.Add(this.txtip2);
            this.grpbxIP.Controls.Add(this.txtip3);
            this.grpbxIP.Controls.Add(this.txtip4);
            this.grpbxIP.Controls.Add(this.lblCapPort);
            this.grpbxIP.Controls.Add(this.txtPort);
            this.grpbxIP.Controls.Add(this.btnIPwrite);
            this.grpbxIP.Name = "grpbxIP";
            this.grpbxIP.Size = new System.Drawing.Size(330, 82);
            this.grpbxIP.Text = "IP";
            this.grpbxIP.Visible = false;
            // 
            // txtip1
            // 
            this.txtip1.Location = new System.Drawing.Point(6, 20);
            this.txtip1.Name = "txtip1";
            this.txtip1.Size = new System.Drawing.Size(40, 23);
            // 
            // txtip2
            // 
            this.txtip2.Location = new System.Drawing.Point(52, 20);
            this.txtip2.Name = "txtip2";
            this.txtip2.Size = new System.Drawing.Size(40, 23);
            // 
            // txtip3
            // 
            this.txtip3.Location = new System.Drawing.Point(98, 20);
            this.txtip3.Name = "txtip3";
            this.txtip3.Size = new System.Drawing.Size(40, 23);
            // 
            // txtip4
            // 
            this.txtip4.Location = new System.Drawing.Point(144, 20);
            this.txtip4.Name = "txtip4";
            this.txtip4.Size = new System.Drawing.Size(40, 23);
            // 
            // lblCapPort
            // 
            this.lblCapPort.Location = new System.Drawing.Point(6, 47);
            this.lblCapPort.Name = "lblCapPort";
            this.lblCapPort.Size = new System.Drawing.Size(40, 23);
            this.lblCapPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapPort.Text = "Port";
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(52, 47);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(60, 23);
            // 
            // btnIPwrite
            // 
            this.btnIPwrite.Location = new System.Drawing.Point(118, 47);
            this.btnIPwrite.Name = "btnIPwrite";
            this.btnIPwrite.Size = new System.Drawing.Size(75, 27);
            this.btnIPwrite.UseVisualStyleBackColor = true;
            this.btnIPwrite.Text = "Write";
            this.btnIPwrite.Enabled = false;
            this.btnIPwrite.Click += new System.EventHandler(this.btnIPwrite_Click);
            // 
            // grpCurr
            // 
            this.grpCurr.Controls.Add(this.lblStartCurrent);
            this.grpCurr.Controls.Add(this.cmbxStartCurrent);
            this.grpCurr.Controls.Add(this.btnStartCurrentRead);
            this.grpCurr.Controls.Add(this.btnStartCurrentSet);
            this.grpCurr.Controls.Add(this.button39);
            this.grpCurr.Name = "grpCurr";
            this.grpCurr.Size = new System.Drawing.Size(330, 113);
            this.grpCurr.Text = "Current";
            this.grpCurr.Visible = false;
            // 
            // lblStartCurrent
            // 
            this.lblStartCurrent.Location = new System.Drawing.Point(6, 20);
            this.lblStartCurrent.Name = "lblStartCurrent";
            this.lblStartCurrent.Size = new System.Drawing.Size(110, 23);
            this.lblStartCurrent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStartCurrent.Text = "Start-up current";
            // 
            // cmbxStartCurrent
            // 
            this.cmbxStartCurrent.Location = new System.Drawing.Point(122, 20);
            this.cmbxStartCurrent.Name = "cmbxStartCurrent";
            this.cmbxStartCurrent.Size = new System.Drawing.Size(80, 23);
            // 
            // btnStartCurrentRead
            // 
            this.btnStartCurrentRead.Location = new System.Drawing.Point(6, 47);
            this.btnStartCurrentRead.Name = "btnStartCurrentRead";
            this.btnStartCurrentRead.Size = new System.Drawing.Size(75, 27);
            this.btnStartCurrentRead.UseVisualStyleBackColor = true;
            this.btnStartCurrentRead.Text = "Read";
            this.btnStartCurrentRead.Click += new System.EventHandler(this.btnStartCurrentRead_Click);
            // 
            // btnStartCurrentSet
            // 
            this.btnStartCurrentSet.Location = new System.Drawing.Point(87, 47);
            this.btnStartCurrentSet.Name = "btnStartCurrentSet";
            this.btnStartCurrentSet.Size = new System.Drawing.Size(75, 27);
            this.btnStartCurrentSet.UseVisualStyleBackColor = true;
            this.btnStartCurrentSet.Text = "Write";
            this.btnStartCurrentSet.Enabled = false;
            this.btnStartCurrentSet.Click += new System.EventHandler(this.btnStartCurrentSet_Click);
            // 
            // button39
            // 
            this.button39.Location = new System.Drawing.Point(6, 78);
            this.button39.Name = "button39";
            this.button39.Size = new System.Drawing.Size(151, 27);
            this.button39.UseVisualStyleBackColor = true;
            this.button39.Text = "Current calibration";
            this.button39.Click += new System.EventHandler(this.button39_Click);
            // 
            // grpVolt
            // 
            this.grpVolt.Controls.Add(this.button36);
            this.grpVolt.Controls.Add(this.button40);
            this.grpVolt.Controls.Add(this.lblVoltCell8);
            this.grpVolt.Name = "grpVolt";
            this.grpVolt.Size = new System.Drawing.Size(330, 82);
            this.grpVolt.Text = "Voltage";
            this.grpVolt.Visible = false;
            // 
            // button36
            // 
            this.button36.Location = new System.Drawing.Point(6, 20);
            this.button36.Name = "button36";
            this.button36.Size = new System.Drawing.Size(95, 27);
            this.button36.UseVisualStyleBackColor = true;
            this.button36.Text = "Calibration";
            this.button36.Click += new System.EventHandler(this.button36_Click);
            // 
            // button40
            // 
            this.button40.Location = new System.Drawing.Point(107, 20);
            this.button40.Name = "button40";
            this.button40.Size = new System.Drawing.Size(130, 27);
            this.button40.UseVisualStyleBackColor = true;
            this.button40.Text = "Auto calibration";
            this.button40.Click += new System.EventHandler(this.button40_Click);
            // 
            // lblVoltCell8
            // 
            this.lblVoltCell8.Location = new System.Drawing.Point(6, 51);
            this.lblVoltCell8.Name = "lblVoltCell8";
            this.lblVoltCell8.Size = new System.Drawing.Size(200, 23);
            this.lblVoltCell8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblVoltCell8.Text = "";
            // 
            // groupBox20
            // 
            this.groupBox20.Controls.Add(this.lblCapAddress);
            this.groupBox20.Controls.Add(this.comboBox5);
            this.groupBox20.Controls.Add(this.button20);
            this.groupBox20.Controls.Add(this.label125);
            this.groupBox20.Controls.Add(this.comboBox3);
            this.groupBox20.Controls.Add(this.button21);
            this.groupBox20.Controls.Add(this.lblCapCellCount);
            this.groupBox20.Controls.Add(this.comboBox4);
            this.groupBox20.Controls.Add(this.button10);
            this.groupBox20.Controls.Add(this.button9);
            this.groupBox20.Controls.Add(this.button41);
            this.groupBox20.Name = "groupBox20";
            this.groupBox20.Size = new System.Drawing.Size(330, 148);
            this.groupBox20.Text = "Address";
            // 
            // lblCapAddress
            // 
            this.lblCapAddress.Location = new System.Drawing.Point(6, 20);
            this.lblCapAddress.Name = "lblCapAddress";
            this.lblCapAddress.Size = new System.Drawing.Size(60, 23);
            this.lblCapAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapAddress.Text = "Address";
            // 
            // comboBox5
            // 
            this.comboBox5.Location = new System.Drawing.Point(72, 20);
            this.comboBox5.Name = "comboBox5";
            this.comboBox5.Size = new System.Drawing.Size(60, 23);
            this.comboBox5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox5.Items.AddRange(new object[] {"0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15"});
            // 
            // button20
            // 
            this.button20.Location = new System.Drawing.Point(138, 20);
            this.button20.Name = "button20";
            this.button20.Size = new System.Drawing.Size(75, 27);
            this.button20.UseVisualStyleBackColor = true;
            this.button20.Text = "Write";
            this.button20.Click += new System.EventHandler(this.button20_Click);
            // 
            // label125
            // 
            this.label125.Location = new System.Drawing.Point(6, 51);
            this.label125.Name = "label125";
            this.label125.Size = new System.Drawing.Size(60, 23);
            this.label125.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label125.Text = "Restore";
            this.label125.Visible = false;
            // 
            // comboBox3
            // 
            this.comboBox3.Location = new System.Drawing.Point(72, 51);
            this.comboBox3.Name = "comboBox3";
            this.comboBox3.Size = new System.Drawing.Size(60, 23);
            this.comboBox3.Visible = false;
            this.comboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox3.Items.AddRange(new object[] {"High", "Low"});
            // 
            // button21
            // 
            this.button21.Location = new System.Drawing.Point(138, 51);
            this.button21.Name = "button21";
            this.button21.Size = new System.Drawing.Size(75, 27);
            this.button21.UseVisualStyleBackColor = true;
            this.button21.Text = "Write";
            this.button21.Visible = false;
            this.button21.Click += new System.EventHandler(this.button21_Click);
            // 
            // lblCapCellCount
            // 
            this.lblCapCellCount.Location = new System.Drawing.Point(6, 82);
            this.lblCapCellCount.Name = "lblCapCellCount";
            this.lblCapCellCount.Size = new System.Drawing.Size(60, 23);
            this.lblCapCellCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapCellCount.Text = "Cells";
            // 
            // comboBox4
            // 
            this.comboBox4.Location = new System.Drawing.Point(72, 82);
            this.comboBox4.Name = "comboBox4";
            this.comboBox4.Size = new System.Drawing.Size(60, 23);
            this.comboBox4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox4.Items.AddRange(new object[] {"4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15", "16"});
            // 
            // button10
            // 
            this.button10.Location = new System.Drawing.Point(138, 82);
            this.button10.Name = "button10";
            this.button10.Size = new System.Drawing.Size(75, 27);
            this.button10.UseVisualStyleBackColor = true;
            this.button10.Text = "Write";
            this.button10.Click += new System.EventHandler(this.button10_Click);
            // 
            // button9
            // 
            this.button9.Location = new System.Drawing.Point(6, 113);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(109, 27);
            this.button9.UseVisualStyleBackColor = true;
            this.button9.Text = "Communication";
            this.button9.Click += new System.EventHandler(this.button9_Click);
            // 
            // button41
            // 
            this.button41.Location = new System.Drawing.Point(121, 113);
            this.button41.Name = "button41";
            this.button41.Size = new System.Drawing.Size(75, 27);
            this.button41.UseVisualStyleBackColor = true;
            this.button41.Text = "Button";
            this.button41.Enabled = false;
            // 
            // groupBox21
            // 
            this.groupBox21.Controls.Add(this.label144);
            this.groupBox21.Controls.Add(this.txtBarcode);
            this.groupBox21.Controls.Add(this.cmbxBarcode);
            this.groupBox21.Controls.Add(this.button48);
            this.groupBox21.Controls.Add(this.lblPackNo);
            this.groupBox21.Controls.Add(this.txtPksn);
            this.groupBox21.Controls.Add(this.cmbxPksn);
            this.groupBox21.Controls.Add(this.btnPackSn);
            this.groupBox21.Controls.Add(this.lblPkLength);
            this.groupBox21.Controls.Add(this.chkIsBmsNotRepeat);
            this.groupBox21.Controls.Add(this.chkPackSnNoRepeat);
            this.groupBox21.Controls.Add(this.chkAutoClearInput);
            this.groupBox21.Name = "groupBox21";
            this.groupBox21.Size = new System.Drawing.Size(330, 167);
            this.groupBox21.Text = "S/N";
            // 
            // label144
            // 
            this.label144.Location = new System.Drawing.Point(6, 20);
            this.label144.Name = "label144";
            this.label144.Size = new System.Drawing.Size(50, 23);
            this.label144.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label144.Text = "S/N";
            this.label144.Visible = false;
            // 
            // txtBarcode
            // 
            this.txtBarcode.Location = new System.Drawing.Point(62, 20);
            this.txtBarcode.Name = "txtBarcode";
            this.txtBarcode.Size = new System.Drawing.Size(170, 23);
            this.txtBarcode.Visible = false;
            this.txtBarcode.TextChanged += new System.EventHandler(this.txtBarcode_TextChanged);
            // 
            // cmbxBarcode
            // 
            this.cmbxBarcode.Location = new System.Drawing.Point(238, 20);
            this.cmbxBarcode.Name = "cmbxBarcode";
            this.cmbxBarcode.Size = new System.Drawing.Size(50, 23);
            this.cmbxBarcode.Visible = false;
            this.cmbxBarcode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxBarcode.Items.AddRange(new object[] {"8", "10", "12", "14", "16", "18", "20"});
            this.cmbxBarcode.SelectedIndexChanged += new System.EventHandler(this.cmbxBarcode_SelectedIndexChanged);
            // 
            // button48
            // 
            this.button48.Location = new System.Drawing.Point(6, 47);
            this.button48.Name = "button48";
            this.button48.Size = new System.Drawing.Size(75, 27);
            this.button48.UseVisualStyleBackColor = true;
            this.button48.Text = "Write";
            this.button48.Visible = false;
            this.button48.Click += new System.EventHandler(this.button48_Click);
            // 
            // lblPackNo
            // 
            this.lblPackNo.Location = new System.Drawing.Point(6, 78);
            this.lblPackNo.Name = "lblPackNo";
            this.lblPackNo.Size = new System.Drawing.Size(50, 23);
            this.lblPackNo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPackNo.Text = "Pack S/N";
            this.lblPackNo.Visible = false;
            // 
            // txtPksn
            // 
            this.txtPksn.Location = new System.Drawing.Point(62, 78);
            this.txtPksn.Name = "txtPksn";
            this.txtPksn.Size = new System.Drawing.Size(170, 23);
            this.txtPksn.Visible = false;
            this.txtPksn.TextChanged += new System.EventHandler(this.txtPackSN_TextChanged);
            // 
            // cmbxPksn
            // 
            this.cmbxPksn.Location = new System.Drawing.Point(238, 78);
            this.cmbxPksn.Name = "cmbxPksn";
            this.cmbxPksn.Size = new System.Drawing.Size(50, 23);
            this.cmbxPksn.Visible = false;
            this.cmbxPksn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxPksn.Items.AddRange(new object[] {"16", "20", "24", "30", "32"});
            this.cmbxPksn.SelectedIndexChanged += new System.EventHandler(this.cmbxPksn_SelectedIndexChanged);
            // 
            // btnPackSn
            // 
            this.btnPackSn.Location = new System.Drawing.Point(6, 105);
            this.btnPackSn.Name = "btnPackSn";
            this.btnPackSn.Size = new System.Drawing.Size(75, 27);
            this.btnPackSn.UseVisualStyleBackColor = true;
            this.btnPackSn.Text = "Write";
            this.btnPackSn.Visible = false;
            this.btnPackSn.Click += new System.EventHandler(this.btnPackSn_Click);
            // 
            // lblPkLength
            // 
            this.lblPkLength.Location = new System.Drawing.Point(87, 105);
            this.lblPkLength.Name = "lblPkLength";
            this.lblPkLength.Size = new System.Drawing.Size(40, 23);
            this.lblPkLength.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPkLength.Text = "(20)";
            this.lblPkLength.Visible = false;
            // 
            // groupBox22
            // 
            this.groupBox22.Controls.Add(this.cmbxInverterList);
            this.groupBox22.Name = "groupBox22";
            this.groupBox22.Size = new System.Drawing.Size(330, 51);
            this.groupBox22.Text = "Inverter";
            // 
            // cmbxInverterList
            // 
            this.cmbxInverterList.Location = new System.Drawing.Point(6, 20);
            this.cmbxInverterList.Name = "cmbxInverterList";
            this.cmbxInverterList.Size = new System.Drawing.Size(200, 23);
            this.cmbxInverterList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // tbPageExportHistory
            // 
            this.tbPageExportHistory.Controls.Add(this.lstTableNames);
            this.tbPageExportHistory.Controls.Add(this.groupBox23);
            this.tbPageExportHistory.Location = new System.Drawing.Point(0, 0);
            this.tbPageExportHistory.Name = "tbPageExportHistory";
            this.tbPageExportHistory.Size = new System.Drawing.Size(1040, 414);
            this.tbPageExportHistory.Padding = new System.Windows.Forms.Padding(3);
            this.tbPageExportHistory.UseVisualStyleBackColor = true;
            this.tbPageExportHistory.Text = "下载数据";
            // 
            // lstTableNames
            // 
            this.lstTableNames.Location = new System.Drawing.Point(6, 6);
            this.lstTableNames.Name = "lstTableNames";
            this.lstTableNames.Size = new System.Drawing.Size(300, 400);
            this.lstTableNames.DoubleClick += new System.EventHandler(this.lstTableNames_DoubleClick);
            // 
            // groupBox23
            // 
            this.groupBox23.Controls.Add(this.chkEmail);
            this.groupBox23.Controls.Add(this.txtEmail);
            this.groupBox23.Controls.Add(this.lblEmailStar);
            this.groupBox23.Controls.Add(this.lblCapSender);
            this.groupBox23.Controls.Add(this.txtSender);
            this.groupBox23.Controls.Add(this.lblSenderStar);
            this.groupBox23.Controls.Add(this.btnExportHistory);
            this.groupBox23.Controls.Add(this.btnDeletetb);
            this.groupBox23.Controls.Add(this.btnDeletetb_all);
            this.groupBox23.Location = new System.Drawing.Point(312, 6);
            this.groupBox23.Name = "groupBox23";
            this.groupBox23.Size = new System.Drawing.Size(330, 109);
            this.groupBox23.Text = "Export";
            // 
            // chkEmail
            // 
            this.chkEmail.Location = new System.Drawing.Point(6, 20);
            this.chkEmail.Name = "chkEmail";
            this.chkEmail.Size = new System.Drawing.Size(67, 23);
            this.chkEmail.Text = "Email";
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(79, 20);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(180, 23);
            // 
            // lblEmailStar
            // 
            this.lblEmailStar.Location = new System.Drawing.Point(265, 20);
            this.lblEmailStar.Name = "lblEmailStar";
            this.lblEmailStar.Size = new System.Drawing.Size(12, 23);
            this.lblEmailStar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblEmailStar.Text = "*";
            this.lblEmailStar.ForeColor = System.Drawing.Color.Red;
            this.lblEmailStar.Visible = false;
            // 
            // lblCapSender
            // 
            this.lblCapSender.Location = new System.Drawing.Point(6, 47);
            this.lblCapSender.Name = "lblCapSender";
            this.lblCapSender.Size = new System.Drawing.Size(50, 23);
            this.lblCapSender.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapSender.Text = "Sender";
            // 
            // txtSender
            // 
            this.txtSender.Location = new System.Drawing.Point(62, 47);
            this.txtSender.Name = "txtSender";
            this.txtSender.Size = new System.Drawing.Size(180, 23);
            // 
            // lblSenderStar
            // 
            this.lblSenderStar.Location = new System.Drawing.Point(248, 47);
            this.lblSenderStar.Name = "lblSenderStar";
            this.lblSenderStar.Size = new System.Drawing.Size(12, 23);
            this.lblSenderStar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSenderStar.Text = "*";
            this.lblSenderStar.ForeColor = System.Drawing.Color.Red;
            this.lblSenderStar.Visible = false;
            // 
            // btnExportHistory
            // 
            this.btnExportHistory.Location = new System.Drawing.Point(6, 74);
            this.btnExportHistory.Name = "btnExportHistory";
            this.btnExportHistory.Size = new System.Drawing.Size(75, 27);
            this.btnExportHistory.UseVisualStyleBackColor = true;
            this.btnExportHistory.Text = "Export";
            this.btnExportHistory.Click += new System.EventHandler(this.btnExportHistory_Click);
            // 
            // btnDeletetb
            // 
            this.btnDeletetb.Location = new System.Drawing.Point(87, 74);
            this.btnDeletetb.Name = "btnDeletetb";
            this.btnDeletetb.Size = new System.Drawing.Size(75, 27);
            this.btnDeletetb.UseVisualStyleBackColor = true;
            this.btnDeletetb.Text = "Delete";
            this.btnDeletetb.Enabled = false;
            this.btnDeletetb.Click += new System.EventHandler(this.btnDeletetb_Click);
            // 
            // btnDeletetb_all
            // 
            this.btnDeletetb_all.Location = new System.Drawing.Point(168, 74);
            this.btnDeletetb_all.Name = "btnDeletetb_all";
            this.btnDeletetb_all.Size = new System.Drawing.Size(88, 27);
            this.btnDeletetb_all.UseVisualStyleBackColor = true;
            this.btnDeletetb_all.Text = "Delete all";
            this.btnDeletetb_all.Enabled = false;
            this.btnDeletetb_all.Click += new System.EventHandler(this.btnDeletetb_all_Click);
            // 
            // tbpgCmd
            // 
            this.tbpgCmd.Controls.Add(this.grdRecAndSend);
            this.tbpgCmd.Controls.Add(this.panelCmd);
            this.tbpgCmd.Location = new System.Drawing.Point(0, 0);
            this.tbpgCmd.Name = "tbpgCmd";
            this.tbpgCmd.Size = new System.Drawing.Size(100, 100);
            this.tbpgCmd.Padding = new System.Windows.Forms.Padding(3);
            this.tbpgCmd.UseVisualStyleBackColor = true;
            this.tbpgCmd.Text = "CMD DATA";
            // 
            // grdRecAndSend
            // 
            this.grdRecAndSend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdRecAndSend.Name = "grdRecAndSend";
            this.grdRecAndSend.AllowUserToAddRows = false;
            this.grdRecAndSend.AllowUserToDeleteRows = false;
            this.grdRecAndSend.ReadOnly = true;
            this.grdRecAndSend.RowHeadersVisible = false;
            this.grdRecAndSend.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "Time", Name = "colTime" }, new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "Cid2", Name = "colCid2" }, new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "Pack", Name = "colPack" }, new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "Direction", Name = "colDirection" }, new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "PurposeType", Name = "colPurposeType" }, new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "OperationType", Name = "colOperationType" }, new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "Hex", Name = "colHex" }, new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "Ascii", Name = "colAscii" }});
            // 
            // panelCmd
            // 
            this.panelCmd.Controls.Add(this.chkIsRecSendShow);
            this.panelCmd.Controls.Add(this.btnCmdListClear);
            this.panelCmd.Controls.Add(this.btnCutImage);
            this.panelCmd.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCmd.Name = "panelCmd";
            this.panelCmd.Size = new System.Drawing.Size(1030, 41);
            this.panelCmd.Size = new System.Drawing.Size(1030, 41);
            // 
            // chkIsRecSendShow
            // 
            this.chkIsRecSendShow.Location = new System.Drawing.Point(6, 6);
            this.chkIsRecSendShow.Name = "chkIsRecSendShow";
            this.chkIsRecSendShow.Size = new System.Drawing.Size(60, 23);
            this.chkIsRecSendShow.Text = "Show";
            this.chkIsRecSendShow.CheckedChanged += new System.EventHandler(this.chkIsShowRecSend_CheckedChanged);
            // 
            // btnCmdListClear
            // 
            this.btnCmdListClear.Location = new System.Drawing.Point(72, 6);
            this.btnCmdListClear.Name = "btnCmdListClear";
            this.btnCmdListClear.Size = new System.Drawing.Size(75, 27);
            this.btnCmdListClear.UseVisualStyleBackColor = true;
            this.btnCmdListClear.Text = "Clear";
            this.btnCmdListClear.Click += new System.EventHandler(this.btnCmdListClear_Click);
            // 
            // btnCutImage
            // 
            this.btnCutImage.Location = new System.Drawing.Point(153, 6);
            this.btnCutImage.Name = "btnCutImage";
            this.btnCutImage.Size = new System.Drawing.Size(88, 27);
            this.btnCutImage.UseVisualStyleBackColor = true;
            this.btnCutImage.Text = "Screenshot";
            this.btnCutImage.Click += new System.EventHandler(this.btnCutImage_Click);
            // 
            // tbpgUpperSetting
            // 
            this.tbpgUpperSetting.Controls.Add(this.groupBox24);
            this.tbpgUpperSetting.Location = new System.Drawing.Point(0, 0);
            this.tbpgUpperSetting.Name = "tbpgUpperSetting";
            this.tbpgUpperSetting.Size = new System.Drawing.Size(1040, 258);
            this.tbpgUpperSetting.Padding = new System.Windows.Forms.Padding(3);
            this.tbpgUpperSetting.UseVisualStyleBackColor = true;
            this.tbpgUpperSetting.Text = "上位机设置";
            // 
            // groupBox24
            // 
            this.groupBox24.Controls.Add(this.lblCapUpperName);
            this.groupBox24.Controls.Add(this.txtUpperName);
            this.groupBox24.Controls.Add(this.lblCapProtocolVer);
            this.groupBox24.Controls.Add(this.txtProtocolVer);
            this.groupBox24.Controls.Add(this.lblCapStoreMax);
            this.groupBox24.Controls.Add(this.txtStoreMaxInput);
            this.groupBox24.Controls.Add(this.chkShowBmsSN);
            this.groupBox24.Controls.Add(this.chkShowPackSN);
            this.groupBox24.Controls.Add(this.chkIsShowLogo);
            this.groupBox24.Controls.Add(this.chkAutoConnect);
            this.groupBox24.Controls.Add(this.chkParamSettingShow);
            this.groupBox24.Controls.Add(this.chkIsCurrGroupShow);
            this.groupBox24.Controls.Add(this.chkIsVoltGroupShow);
            this.groupBox24.Controls.Add(this.chkIP);
            this.groupBox24.Controls.Add(this.btnUpperSettingSave);
            this.groupBox24.Location = new System.Drawing.Point(6, 6);
            this.groupBox24.Name = "groupBox24";
            this.groupBox24.Size = new System.Drawing.Size(340, 244);
            this.groupBox24.Text = "Upper";
            // 
            // lblCapUpperName
            // 
            this.lblCapUpperName.Location = new System.Drawing.Point(6, 20);
            this.lblCapUpperName.Name = "lblCapUpperName";
            this.lblCapUpperName.Size = new System.Drawing.Size(90, 23);
            this.lblCapUpperName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapUpperName.Text = "Name";
            // 
            // txtUpperName
            // 
            this.txtUpperName.Location = new System.Drawing.Point(102, 20);
            this.txtUpperName.Name = "txtUpperName";
            this.txtUpperName.Size = new System.Drawing.Size(200, 23);
            // 
            // lblCapProtocolVer
            // 
            this.lblCapProtocolVer.Location = new System.Drawing.Point(6, 47);
            this.lblCapProtocolVer.Name = "lblCapProtocolVer";
            this.lblCapProtocolVer.Size = new System.Drawing.Size(90, 23);
            this.lblCapProtocolVer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapProtocolVer.Text = "Protocol";
            // 
            // txtProtocolVer
            // 
            this.txtProtocolVer.Location = new System.Drawing.Point(102, 47);
            this.txtProtocolVer.Name = "txtProtocolVer";
            this.txtProtocolVer.Size = new System.Drawing.Size(200, 23);
            // 
            // lblCapStoreMax
            // 
            this.lblCapStoreMax.Location = new System.Drawing.Point(6, 74);
            this.lblCapStoreMax.Name = "lblCapStoreMax";
            this.lblCapStoreMax.Size = new System.Drawing.Size(90, 23);
            this.lblCapStoreMax.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCapStoreMax.Text = "Store max";
            // 
            // txtStoreMaxInput
            // 
            this.txtStoreMaxInput.Location = new System.Drawing.Point(102, 74);
            this.txtStoreMaxInput.Name = "txtStoreMaxInput";
            this.txtStoreMaxInput.Size = new System.Drawing.Size(200, 23);
            // 
            // chkShowBmsSN
            // 
            this.chkShowBmsSN.Location = new System.Drawing.Point(6, 101);
            this.chkShowBmsSN.Name = "chkShowBmsSN";
            this.chkShowBmsSN.Size = new System.Drawing.Size(81, 23);
            this.chkShowBmsSN.Text = "BMS S/N";
            // 
            // chkShowPackSN
            // 
            this.chkShowPackSN.Location = new System.Drawing.Point(93, 101);
            this.chkShowPackSN.Name = "chkShowPackSN";
            this.chkShowPackSN.Size = new System.Drawing.Size(88, 23);
            this.chkShowPackSN.Text = "Pack S/N";
            // 
            // chkIsShowLogo
            // 
            this.chkIsShowLogo.Location = new System.Drawing.Point(6, 128);
            this.chkIsShowLogo.Name = "chkIsShowLogo";
            this.chkIsShowLogo.Size = new System.Drawing.Size(60, 23);
            this.chkIsShowLogo.Text = "Logo";
            // 
            // chkAutoConnect
            // 
            this.chkAutoConnect.Location = new System.Drawing.Point(72, 128);
            this.chkAutoConnect.Name = "chkAutoConnect";
            this.chkAutoConnect.Size = new System.Drawing.Size(116, 23);
            this.chkAutoConnect.Text = "Auto connect";
            // 
            // chkParamSettingShow
            // 
            this.chkParamSettingShow.Location = new System.Drawing.Point(6, 155);
            this.chkParamSettingShow.Name = "chkParamSettingShow";
            this.chkParamSettingShow.Size = new System.Drawing.Size(130, 23);
            this.chkParamSettingShow.Text = "Default button";
            // 
            // chkIsCurrGroupShow
            // 
            this.chkIsCurrGroupShow.Location = new System.Drawing.Point(142, 155);
            this.chkIsCurrGroupShow.Name = "chkIsCurrGroupShow";
            this.chkIsCurrGroupShow.Size = new System.Drawing.Size(123, 23);
            this.chkIsCurrGroupShow.Text = "Current group";
            // 
            // chkIsVoltGroupShow
            // 
            this.chkIsVoltGroupShow.Location = new System.Drawing.Point(6, 182);
            this.chkIsVoltGroupShow.Name = "chkIsVoltGroupShow";
            this.chkIsVoltGroupShow.Size = new System.Drawing.Size(123, 23);
            this.chkIsVoltGroupShow.Text = "Voltage group";
            // 
            // chkIP
            // 
            this.chkIP.Location = new System.Drawing.Point(135, 182);
            this.chkIP.Name = "chkIP";
            this.chkIP.Size = new System.Drawing.Size(46, 23);
            this.chkIP.Text = "IP";
            // 
            // btnUpperSettingSave
            // 
            this.btnUpperSettingSave.Location = new System.Drawing.Point(6, 209);
            this.btnUpperSettingSave.Name = "btnUpperSettingSave";
            this.btnUpperSettingSave.Size = new System.Drawing.Size(75, 27);
            this.btnUpperSettingSave.UseVisualStyleBackColor = true;
            this.btnUpperSettingSave.Text = "Save";
            this.btnUpperSettingSave.Click += new System.EventHandler(this.btnUpperSettingSave_Click);
            // 
            // tbpgHelp
            // 
            this.tbpgHelp.Controls.Add(this.tbcHelp);
            this.tbpgHelp.Controls.Add(this.picBook);
            this.tbpgHelp.Location = new System.Drawing.Point(0, 0);
            this.tbpgHelp.Name = "tbpgHelp";
            this.tbpgHelp.Size = new System.Drawing.Size(100, 100);
            this.tbpgHelp.Padding = new System.Windows.Forms.Padding(3);
            this.tbpgHelp.UseVisualStyleBackColor = true;
            this.tbpgHelp.Text = "说明";
            // 
            // tbcHelp
            // 
            this.tbcHelp.Controls.Add(this.tbpgGuide);
            this.tbcHelp.Controls.Add(this.tbpgHistoryVer);
            this.tbcHelp.SelectedIndex = 0;
            this.tbcHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbcHelp.Name = "tbcHelp";
            // 
            // tbpgGuide
            // 
            this.tbpgGuide.Controls.Add(this.txtGuid);
            this.tbpgGuide.Location = new System.Drawing.Point(0, 0);
            this.tbpgGuide.Name = "tbpgGuide";
            this.tbpgGuide.Size = new System.Drawing.Size(100, 100);
            this.tbpgGuide.Padding = new System.Windows.Forms.Padding(3);
            this.tbpgGuide.UseVisualStyleBackColor = true;
            this.tbpgGuide.Text = "Guide";
            // 
            // txtGuid
            // 
            this.txtGuid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtGuid.Name = "txtGuid";
            this.txtGuid.Multiline = true;
            this.txtGuid.ReadOnly = true;
            this.txtGuid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // tbpgHistoryVer
            // 
            this.tbpgHistoryVer.Controls.Add(this.txtHistoryVer);
            this.tbpgHistoryVer.Location = new System.Drawing.Point(0, 0);
            this.tbpgHistoryVer.Name = "tbpgHistoryVer";
            this.tbpgHistoryVer.Size = new System.Drawing.Size(100, 100);
            this.tbpgHistoryVer.Padding = new System.Windows.Forms.Padding(3);
            this.tbpgHistoryVer.UseVisualStyleBackColor = true;
            this.tbpgHistoryVer.Text = "Version";
            // 
            // txtHistoryVer
            // 
            this.txtHistoryVer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtHistoryVer.Name = "txtHistoryVer";
            this.txtHistoryVer.Multiline = true;
            this.txtHistoryVer.ReadOnly = true;
            this.txtHistoryVer.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // picBook
            // 
            this.picBook.Dock = System.Windows.Forms.DockStyle.Left;
            this.picBook.Name = "picBook";
            this.picBook.Size = new System.Drawing.Size(64, 64);
            this.picBook.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // prBar
            // 
            this.prBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.prBar.Name = "prBar";
            this.prBar.Maximum = 10;
            this.prBar.Step = 1;
            this.prBar.Value = 1;
            // 
            // tableLayoutPanel31
            // 
            this.tableLayoutPanel31.ColumnCount = 2;
            this.tableLayoutPanel31.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanel31.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 446F));
            this.tableLayoutPanel31.RowCount = 1;
            this.tableLayoutPanel31.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanel31.Controls.Add(this.pcIcon, 0, 0);
            this.tableLayoutPanel31.Controls.Add(this.lblMsgContent, 1, 0);
            this.tableLayoutPanel31.Name = "tableLayoutPanel31";
            this.tableLayoutPanel31.Size = new System.Drawing.Size(516, 70);
            this.tableLayoutPanel31.Visible = false;
            // 
            // pcIcon
            // 
            this.pcIcon.Name = "pcIcon";
            this.pcIcon.Size = new System.Drawing.Size(64, 64);
            this.pcIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lblMsgContent
            // 
            this.lblMsgContent.Name = "lblMsgContent";
            this.lblMsgContent.Size = new System.Drawing.Size(440, 64);
            this.lblMsgContent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMsgContent.Text = "";
            // 
            // bms_SerialPort
            // 
            this.bms_SerialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.Bms_SerialPort_DataReceived);
            // 
            // ctxtMsp
            // 
            this.ctxtMsp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiRecord});
            this.ctxtMsp.Name = "ctxtMsp";
            this.ctxtMsp.Size = new System.Drawing.Size(120, 26);
            // 
            // tsmiRecord
            // 
            this.tsmiRecord.Name = "tsmiRecord";
            this.tsmiRecord.Size = new System.Drawing.Size(120, 22);
            this.tsmiRecord.Text = "Record";
            this.tsmiRecord.Click += new System.EventHandler(this.tsmiRecord_Click);
            // 
            // ctxtMspLanguage
            // 
            this.ctxtMspLanguage.Name = "ctxtMspLanguage";
            this.ctxtMspLanguage.Size = new System.Drawing.Size(61, 4);
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1280, 800);
            this.Controls.Add(this.tableLayoutPanel31);
            this.Controls.Add(this.tableLayoutPanelOut);
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BMS Monitor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.tableLayoutPanel31.ResumeLayout(false);
            this.tbpgHistoryVer.ResumeLayout(false);
            this.tbpgGuide.ResumeLayout(false);
            this.tbcHelp.ResumeLayout(false);
            this.tbpgHelp.ResumeLayout(false);
            this.groupBox24.ResumeLayout(false);
            this.tbpgUpperSetting.ResumeLayout(false);
            this.panelCmd.ResumeLayout(false);
            this.tbpgCmd.ResumeLayout(false);
            this.groupBox23.ResumeLayout(false);
            this.tbPageExportHistory.ResumeLayout(false);
            this.groupBox22.ResumeLayout(false);
            this.groupBox21.ResumeLayout(false);
            this.groupBox20.ResumeLayout(false);
            this.grpVolt.ResumeLayout(false);
            this.grpCurr.ResumeLayout(false);
            this.grpbxIP.ResumeLayout(false);
            this.groupBox19.ResumeLayout(false);
            this.groupBox33.ResumeLayout(false);
            this.GrpChargedischargeratio.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.grpbxSetting.ResumeLayout(false);
            this.groupBox34.ResumeLayout(false);
            this.tbpnlSysSetting.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tableLayoutPanel26.ResumeLayout(false);
            this.tableLayoutPanel24.ResumeLayout(false);
            this.tlpParamsLowTemp.ResumeLayout(false);
            this.tlpParamsHighTemp.ResumeLayout(false);
            this.tableLayoutPanel30.ResumeLayout(false);
            this.tableLayoutPanel28.ResumeLayout(false);
            this.tableLayoutPanel27.ResumeLayout(false);
            this.tableLayoutPanel25.ResumeLayout(false);
            this.tableLayoutPanel23.ResumeLayout(false);
            this.tableLayoutPanel22.ResumeLayout(false);
            this.tableLayoutPanel21.ResumeLayout(false);
            this.tableLayoutPanel20.ResumeLayout(false);
            this.tableLayoutPanel19.ResumeLayout(false);
            this.tbpnlParamsAll.ResumeLayout(false);
            this.tableLayoutPanelParamAll.ResumeLayout(false);
            this.tabpgParamsSetting.ResumeLayout(false);
            this.tbpnlBMStime.ResumeLayout(false);
            this.pnlStoreRowSelectedSet.ResumeLayout(false);
            this.panel18.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.pnlRowSelectedSet.ResumeLayout(false);
            this.tableLayoutPanel9.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.tlpPackAlarm.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tlpPackSummary.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.grpSwicthControl.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tbpnlSysInfo.ResumeLayout(false);
            this.tab_RealTimeData.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.pnlAddress.ResumeLayout(false);
            this.tableLayoutPanelLeft.ResumeLayout(false);
            this.grpbxSerialPort.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanelOut.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridvwRealData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridvwStorageInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdRecAndSend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLanguage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLock)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBook)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcIcon)).EndInit();
            this.ctxtMsp.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOut;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.GroupBox grpbxSerialPort;
        private System.Windows.Forms.ComboBox cmbPort;
        private System.Windows.Forms.ComboBox cmbBaudRate;
        private System.Windows.Forms.Button btnOpenOrClose;
        private System.Windows.Forms.Button btnTryConnect;
        private System.Windows.Forms.PictureBox picLanguage;
        private System.Windows.Forms.Label timeLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelLeft;
        private System.Windows.Forms.Panel pnlAddress;
        private System.Windows.Forms.Label lblAdr;
        private System.Windows.Forms.TextBox txtAdr;
        private System.Windows.Forms.Label lblCapPack;
        private System.Windows.Forms.ComboBox cmbCurrentPackNo;
        private System.Windows.Forms.Label lblCapPackCount;
        private System.Windows.Forms.TextBox txt_PackCount;
        private System.Windows.Forms.CheckBox chkPolling;
        private System.Windows.Forms.ComboBox cmbInterval;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.Button btnPack1;
        private System.Windows.Forms.Button btnPack2;
        private System.Windows.Forms.Button btnPack3;
        private System.Windows.Forms.Button btnPack4;
        private System.Windows.Forms.Button btnPack5;
        private System.Windows.Forms.Button btnPack6;
        private System.Windows.Forms.Button btnPack7;
        private System.Windows.Forms.Button btnPack8;
        private System.Windows.Forms.Button btnPack9;
        private System.Windows.Forms.Button btnPack10;
        private System.Windows.Forms.Button btnPack11;
        private System.Windows.Forms.Button btnPack12;
        private System.Windows.Forms.Button btnPack13;
        private System.Windows.Forms.Button btnPack14;
        private System.Windows.Forms.Button btnPack15;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tab_RealTimeData;
        private System.Windows.Forms.TableLayoutPanel tbpnlSysInfo;
        private System.Windows.Forms.Label lblVersionlbl;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblBarcodelbl;
        private System.Windows.Forms.Label lblBarcode;
        private System.Windows.Forms.Label lblMainPackSn;
        private System.Windows.Forms.Label lblButtomSn;
        private System.Windows.Forms.Label lblCapSmallSn;
        private System.Windows.Forms.Label Label4;
        private System.Windows.Forms.Label lblCapProtocol;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.Label lblChar;
        private System.Windows.Forms.Label lblDisChar;
        private System.Windows.Forms.Label lblCharMos;
        private System.Windows.Forms.Label lblDisCharMos;
        private System.Windows.Forms.Label lblFully;
        private System.Windows.Forms.Label lblHeater;
        private System.Windows.Forms.Label lblAcin;
        private System.Windows.Forms.Label lblLimit;
        private System.Windows.Forms.GroupBox grpSwicthControl;
        private System.Windows.Forms.Label lblCapCharMos;
        private System.Windows.Forms.Button btnCharMos;
        private System.Windows.Forms.Label lblCapDisCharMos;
        private System.Windows.Forms.Button btnDisCharMos;
        private System.Windows.Forms.Label lblCapAudioAlarm;
        private System.Windows.Forms.Button btnAudioAlarm;
        private System.Windows.Forms.Label lblCapLightAlarm;
        private System.Windows.Forms.Button btnLightAlarm;
        private System.Windows.Forms.Label label166;
        private System.Windows.Forms.Button btnLimit;
        private System.Windows.Forms.Button btnSleep;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TextBox cell_TextBox1;
        private System.Windows.Forms.Label lblBalance1;
        private System.Windows.Forms.TextBox cell_TextBox2;
        private System.Windows.Forms.Label lblBalance2;
        private System.Windows.Forms.TextBox cell_TextBox3;
        private System.Windows.Forms.Label lblBalance3;
        private System.Windows.Forms.TextBox cell_TextBox4;
        private System.Windows.Forms.Label lblBalance4;
        private System.Windows.Forms.TextBox cell_TextBox5;
        private System.Windows.Forms.Label lblBalance5;
        private System.Windows.Forms.TextBox cell_TextBox6;
        private System.Windows.Forms.Label lblBalance6;
        private System.Windows.Forms.TextBox cell_TextBox7;
        private System.Windows.Forms.Label lblBalance7;
        private System.Windows.Forms.TextBox cell_TextBox8;
        private System.Windows.Forms.Label lblBalance8;
        private System.Windows.Forms.TextBox cell_TextBox9;
        private System.Windows.Forms.Label lblBalance9;
        private System.Windows.Forms.TextBox cell_TextBox10;
        private System.Windows.Forms.Label lblBalance10;
        private System.Windows.Forms.TextBox cell_TextBox11;
        private System.Windows.Forms.Label lblBalance11;
        private System.Windows.Forms.TextBox cell_TextBox12;
        private System.Windows.Forms.Label lblBalance12;
        private System.Windows.Forms.TextBox cell_TextBox13;
        private System.Windows.Forms.Label lblBalance13;
        private System.Windows.Forms.TextBox cell_TextBox14;
        private System.Windows.Forms.Label lblBalance14;
        private System.Windows.Forms.TextBox cell_TextBox15;
        private System.Windows.Forms.Label lblBalance15;
        private System.Windows.Forms.TextBox cell_TextBox16;
        private System.Windows.Forms.Label lblBalance16;
        private System.Windows.Forms.TextBox cell_TextBox17;
        private System.Windows.Forms.Label lblBalance17;
        private System.Windows.Forms.TextBox cell_TextBox18;
        private System.Windows.Forms.Label lblBalance18;
        private System.Windows.Forms.TextBox cell_TextBox19;
        private System.Windows.Forms.Label lblBalance19;
        private System.Windows.Forms.TextBox cell_TextBox20;
        private System.Windows.Forms.Label lblBalance20;
        private System.Windows.Forms.TextBox cell_TextBox21;
        private System.Windows.Forms.Label lblBalance21;
        private System.Windows.Forms.TextBox cell_TextBox22;
        private System.Windows.Forms.Label lblBalance22;
        private System.Windows.Forms.TextBox cell_TextBox23;
        private System.Windows.Forms.Label lblBalance23;
        private System.Windows.Forms.TextBox cell_TextBox24;
        private System.Windows.Forms.Label lblBalance24;
        private System.Windows.Forms.TableLayoutPanel tlpPackSummary;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.TextBox txtVolt;
        private System.Windows.Forms.Label label50;
        private System.Windows.Forms.TextBox txtCurrent;
        private System.Windows.Forms.Label label51;
        private System.Windows.Forms.TextBox txtRemain;
        private System.Windows.Forms.Label label52;
        private System.Windows.Forms.TextBox txtFull;
        private System.Windows.Forms.Label label53;
        private System.Windows.Forms.TextBox txtSoc;
        private System.Windows.Forms.Label lblCapSoh;
        private System.Windows.Forms.TextBox txtSoh;
        private System.Windows.Forms.Label lblCapCycle;
        private System.Windows.Forms.TextBox txtCycle;
        private System.Windows.Forms.Label lblCapMaxVolt;
        private System.Windows.Forms.TextBox textBox14;
        private System.Windows.Forms.Label lblMaxVolCellNo;
        private System.Windows.Forms.Label lblCapMaxSpacer;
        private System.Windows.Forms.Label lblCapMinVolt;
        private System.Windows.Forms.TextBox textBox23;
        private System.Windows.Forms.Label lblMinVolCellNo;
        private System.Windows.Forms.Label lblCapMinSpacer;
        private System.Windows.Forms.Label lblCapVoltDiff;
        private System.Windows.Forms.TextBox txtVoltDiff;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tlpPackAlarm;
        private System.Windows.Forms.Label lblCapWarning;
        private System.Windows.Forms.TextBox txtWarnig;
        private System.Windows.Forms.Label lblCapProtect;
        private System.Windows.Forms.TextBox txtProtected;
        private System.Windows.Forms.Label lblCapFault;
        private System.Windows.Forms.TextBox txtFault;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RadioButton rdo0;
        private System.Windows.Forms.RadioButton rdo1;
        private System.Windows.Forms.RadioButton rdo2;
        private System.Windows.Forms.RadioButton rdo3;
        private System.Windows.Forms.RadioButton rdo4;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.DataGridView gridvwRealData;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.CheckBox chk_AutomaticStorage;
        private System.Windows.Forms.CheckBox chkIsMonitor;
        private System.Windows.Forms.Button btn_ClearRealTimeData;
        private System.Windows.Forms.Button btn_SaveRealTimeData;
        private System.Windows.Forms.Label lblSaveTbName;
        private System.Windows.Forms.Label lblHasRecordCount;
        private System.Windows.Forms.Button btnReSaveRealData;
        private System.Windows.Forms.Panel pnlRowSelectedSet;
        private System.Windows.Forms.CheckBox chkRealDataToBottom;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.DataGridView gridvwStorageInfo;
        private System.Windows.Forms.Panel panel18;
        private System.Windows.Forms.Label lblCapStoreBegin;
        private System.Windows.Forms.TextBox txtStoreBegin;
        private System.Windows.Forms.Label lblCapStoreEnd;
        private System.Windows.Forms.TextBox txtStoreEnd;
        private System.Windows.Forms.Button btnStoreRead;
        private System.Windows.Forms.Button btnStorePause;
        private System.Windows.Forms.Button btnStoreSave;
        private System.Windows.Forms.Button btnStoreDelete;
        private System.Windows.Forms.RadioButton rdStoreNone;
        private System.Windows.Forms.RadioButton rdStoreToBottom;
        private System.Windows.Forms.Label lblStoreMsg;
        private System.Windows.Forms.Panel pnlStoreRowSelectedSet;
        private System.Windows.Forms.TableLayoutPanel tbpnlBMStime;
        private System.Windows.Forms.Button btnBMStimeRead;
        private System.Windows.Forms.Button btnBMStimeWrite;
        private System.Windows.Forms.Label label182;
        private System.Windows.Forms.CheckBox chkBmsTimeAutoWrite;
        private System.Windows.Forms.Label lblTimeAutoWriteStatus;
        private System.Windows.Forms.TabPage tabpgParamsSetting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelParamAll;
        private System.Windows.Forms.Button btnParamsRead;
        private System.Windows.Forms.Button btnParamsWrite;
        private System.Windows.Forms.Button btnParamsReset;
        private System.Windows.Forms.Button btnParamsSetDefault;
        private System.Windows.Forms.Button btnParamsExport;
        private System.Windows.Forms.Button btnParamsImport;
        private System.Windows.Forms.Label lblCapCmdAddr;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label lblParamRed54;
        private System.Windows.Forms.TableLayoutPanel tbpnlParamsAll;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel19;
        private System.Windows.Forms.Label lblTitle_tableLayoutPanel19;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label93;
        private System.Windows.Forms.ComboBox parameterText_1;
        private System.Windows.Forms.Label lblParamRed1;
        private System.Windows.Forms.Label label94;
        private System.Windows.Forms.ComboBox parameterText_2;
        private System.Windows.Forms.Label lblParamRed2;
        private System.Windows.Forms.Label label95;
        private System.Windows.Forms.ComboBox parameterText_3;
        private System.Windows.Forms.Label lblParamRed3;
        private System.Windows.Forms.Label label187;
        private System.Windows.Forms.ComboBox parameterText_4;
        private System.Windows.Forms.Label lblParamRed4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel20;
        private System.Windows.Forms.Label lblTitle_tableLayoutPanel20;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Label label189;
        private System.Windows.Forms.ComboBox parameterText_5;
        private System.Windows.Forms.Label lblParamRed5;
        private System.Windows.Forms.Label label190;
        private System.Windows.Forms.ComboBox parameterText_6;
        private System.Windows.Forms.Label lblParamRed6;
        private System.Windows.Forms.Label label191;
        private System.Windows.Forms.ComboBox parameterText_7;
        private System.Windows.Forms.Label lblParamRed7;
        private System.Windows.Forms.Label label188;
        private System.Windows.Forms.ComboBox parameterText_8;
        private System.Windows.Forms.Label lblParamRed8;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel21;
        private System.Windows.Forms.Label lblTitle_tableLayoutPanel21;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.Label label193;
        private System.Windows.Forms.ComboBox parameterText_9;
        private System.Windows.Forms.Label lblParamRed9;
        private System.Windows.Forms.Label label194;
        private System.Windows.Forms.ComboBox parameterText_10;
        private System.Windows.Forms.Label lblParamRed10;
        private System.Windows.Forms.Label label195;
        private System.Windows.Forms.ComboBox parameterText_11;
        private System.Windows.Forms.Label lblParamRed11;
        private System.Windows.Forms.Label label192;
        private System.Windows.Forms.ComboBox parameterText_12;
        private System.Windows.Forms.Label lblParamRed12;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel22;
        private System.Windows.Forms.Label lblTitle_tableLayoutPanel22;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.Label label197;
        private System.Windows.Forms.ComboBox parameterText_13;
        private System.Windows.Forms.Label lblParamRed13;
        private System.Windows.Forms.Label label198;
        private System.Windows.Forms.ComboBox parameterText_14;
        private System.Windows.Forms.Label lblParamRed14;
        private System.Windows.Forms.Label label199;
        private System.Windows.Forms.ComboBox parameterText_15;
        private System.Windows.Forms.Label lblParamRed15;
        private System.Windows.Forms.Label label196;
        private System.Windows.Forms.ComboBox parameterText_16;
        private System.Windows.Forms.Label lblParamRed16;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel23;
        private System.Windows.Forms.Label lblTitle_tableLayoutPanel23;
        private System.Windows.Forms.CheckBox checkBox8;
        private System.Windows.Forms.Label label109;
        private System.Windows.Forms.ComboBox parameterText_17;
        private System.Windows.Forms.Label lblParamRed17;
        private System.Windows.Forms.Label label110;
        private System.Windows.Forms.ComboBox parameterText_18;
        private System.Windows.Forms.Label lblParamRed18;
        private System.Windows.Forms.Label label111;
        private System.Windows.Forms.ComboBox parameterText_19;
        private System.Windows.Forms.Label lblParamRed19;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel25;
        private System.Windows.Forms.Label lblTitle_tableLayoutPanel25;
        private System.Windows.Forms.CheckBox checkBox7;
        private System.Windows.Forms.Label label105;
        private System.Windows.Forms.ComboBox parameterText_20;
        private System.Windows.Forms.Label lblParamRed20;
        private System.Windows.Forms.Label label106;
        private System.Windows.Forms.ComboBox parameterText_21;
        private System.Windows.Forms.Label lblParamRed21;
        private System.Windows.Forms.Label label107;
        private System.Windows.Forms.ComboBox parameterText_22;
        private System.Windows.Forms.Label lblParamRed22;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel27;
        private System.Windows.Forms.Label lblTitle_tableLayoutPanel27;
        private System.Windows.Forms.Label label104;
        private System.Windows.Forms.ComboBox parameterText_23;
        private System.Windows.Forms.Label lblParamRed23;
        private System.Windows.Forms.Label label96;
        private System.Windows.Forms.ComboBox parameterText_24;
        private System.Windows.Forms.Label lblParamRed24;
        private System.Windows.Forms.Label label97;
        private System.Windows.Forms.ComboBox parameterText_25;
        private System.Windows.Forms.Label lblParamRed25;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel28;
        private System.Windows.Forms.Label lblTitle_tableLayoutPanel28;
        private System.Windows.Forms.Label label99;
        private System.Windows.Forms.ComboBox parameterText_26;
        private System.Windows.Forms.Label lblParamRed26;
        private System.Windows.Forms.Label label98;
        private System.Windows.Forms.ComboBox parameterText_27;
        private System.Windows.Forms.Label lblParamRed27;
        private System.Windows.Forms.Label label101;
        private System.Windows.Forms.ComboBox parameterText_28;
        private System.Windows.Forms.Label lblParamRed28;
        private System.Windows.Forms.Label label100;
        private System.Windows.Forms.ComboBox parameterText_29;
        private System.Windows.Forms.Label lblParamRed29;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel30;
        private System.Windows.Forms.Label lblTitle_tableLayoutPanel30;
        private System.Windows.Forms.Label label103;
        private System.Windows.Forms.ComboBox parameterText_30;
        private System.Windows.Forms.Label lblParamRed30;
        private System.Windows.Forms.Label label102;
        private System.Windows.Forms.ComboBox parameterText_31;
        private System.Windows.Forms.Label lblParamRed31;
        private System.Windows.Forms.Label label214;
        private System.Windows.Forms.ComboBox parameterText_53;
        private System.Windows.Forms.Label lblParamRed53;
        private System.Windows.Forms.TableLayoutPanel tlpParamsHighTemp;
        private System.Windows.Forms.Label lblTitle_tlpParamsHighTemp;
        private System.Windows.Forms.CheckBox checkBox5;
        private System.Windows.Forms.Label label108;
        private System.Windows.Forms.ComboBox parameterText_32;
        private System.Windows.Forms.Label lblParamRed32;
        private System.Windows.Forms.Label label112;
        private System.Windows.Forms.ComboBox parameterText_33;
        private System.Windows.Forms.Label lblParamRed33;
        private System.Windows.Forms.Label label113;
        private System.Windows.Forms.ComboBox parameterText_34;
        private System.Windows.Forms.Label lblParamRed34;
        private System.Windows.Forms.Label label114;
        private System.Windows.Forms.ComboBox parameterText_35;
        private System.Windows.Forms.Label lblParamRed35;
        private System.Windows.Forms.Label label115;
        private System.Windows.Forms.ComboBox parameterText_36;
        private System.Windows.Forms.Label lblParamRed36;
        private System.Windows.Forms.Label label116;
        private System.Windows.Forms.ComboBox parameterText_37;
        private System.Windows.Forms.Label lblParamRed37;
        private System.Windows.Forms.TableLayoutPanel tlpParamsLowTemp;
        private System.Windows.Forms.Label lblTitle_tlpParamsLowTemp;
        private System.Windows.Forms.CheckBox checkBox6;
        private System.Windows.Forms.Label label120;
        private System.Windows.Forms.ComboBox parameterText_38;
        private System.Windows.Forms.Label lblParamRed38;
        private System.Windows.Forms.Label label121;
        private System.Windows.Forms.ComboBox parameterText_39;
        private System.Windows.Forms.Label lblParamRed39;
        private System.Windows.Forms.Label label122;
        private System.Windows.Forms.ComboBox parameterText_40;
        private System.Windows.Forms.Label lblParamRed40;
        private System.Windows.Forms.Label label117;
        private System.Windows.Forms.ComboBox parameterText_41;
        private System.Windows.Forms.Label lblParamRed41;
        private System.Windows.Forms.Label label118;
        private System.Windows.Forms.ComboBox parameterText_42;
        private System.Windows.Forms.Label lblParamRed42;
        private System.Windows.Forms.Label label119;
        private System.Windows.Forms.ComboBox parameterText_43;
        private System.Windows.Forms.Label lblParamRed43;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel24;
        private System.Windows.Forms.Label lblTitle_tableLayoutPanel24;
        private System.Windows.Forms.CheckBox checkBox9;
        private System.Windows.Forms.Label label206;
        private System.Windows.Forms.ComboBox parameterText_44;
        private System.Windows.Forms.Label lblParamRed44;
        private System.Windows.Forms.Label label207;
        private System.Windows.Forms.ComboBox parameterText_45;
        private System.Windows.Forms.Label lblParamRed45;
        private System.Windows.Forms.Label label208;
        private System.Windows.Forms.ComboBox parameterText_46;
        private System.Windows.Forms.Label lblParamRed46;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel26;
        private System.Windows.Forms.Label lblTitle_tableLayoutPanel26;
        private System.Windows.Forms.CheckBox checkBox10;
        private System.Windows.Forms.Label label137;
        private System.Windows.Forms.ComboBox parameterText_47;
        private System.Windows.Forms.Label lblParamRed47;
        private System.Windows.Forms.Label label138;
        private System.Windows.Forms.ComboBox parameterText_48;
        private System.Windows.Forms.Label lblParamRed48;
        private System.Windows.Forms.Label label139;
        private System.Windows.Forms.ComboBox parameterText_49;
        private System.Windows.Forms.Label lblParamRed49;
        private System.Windows.Forms.Label label135;
        private System.Windows.Forms.ComboBox parameterText_50;
        private System.Windows.Forms.Label lblParamRed50;
        private System.Windows.Forms.Label label136;
        private System.Windows.Forms.ComboBox parameterText_51;
        private System.Windows.Forms.Label lblParamRed51;
        private System.Windows.Forms.Label label141;
        private System.Windows.Forms.ComboBox parameterText_52;
        private System.Windows.Forms.Label lblParamRed52;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TableLayoutPanel tbpnlSysSetting;
        private System.Windows.Forms.GroupBox groupBox34;
        private System.Windows.Forms.Label lblCapAdminPwd;
        private System.Windows.Forms.TextBox txt_AdminPwd;
        private System.Windows.Forms.Button btnClearPwd;
        private System.Windows.Forms.Button btn_ModifyPwd;
        private System.Windows.Forms.PictureBox picLock;
        private System.Windows.Forms.Label lblHandShake;
        private System.Windows.Forms.CheckBox chkHandShake;
        private System.Windows.Forms.TextBox txtCode;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.TextBox txtExcelPwd;
        private System.Windows.Forms.Button btnExcelPwdCreate;
        private System.Windows.Forms.TextBox textBox68;
        private System.Windows.Forms.GroupBox grpbxSetting;
        private System.Windows.Forms.CheckBox chkAutoClearInput;
        private System.Windows.Forms.CheckBox chkIsBmsNotRepeat;
        private System.Windows.Forms.CheckBox chkPackSnNoRepeat;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btn_ReadBatteryCapacity;
        private System.Windows.Forms.TextBox textBox71;
        private System.Windows.Forms.TextBox textBox70;
        private System.Windows.Forms.TextBox textBox8;
        private System.Windows.Forms.GroupBox GrpChargedischargeratio;
        private System.Windows.Forms.Label lblCapCorrect;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lblCapTheory;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.GroupBox groupBox33;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.TextBox textBox7;
        private System.Windows.Forms.TextBox textBox6;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.Button button11;
        private System.Windows.Forms.Button Button8;
        private System.Windows.Forms.GroupBox groupBox19;
        private System.Windows.Forms.Label lblCapCycleThreshold;
        private System.Windows.Forms.TextBox textBox9;
        private System.Windows.Forms.Button button12;
        private System.Windows.Forms.Button Button13;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox txtDOD1;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox txtDOD2;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox txtDOD3;
        private System.Windows.Forms.Button btnDODget;
        private System.Windows.Forms.Button btnDODset;
        private System.Windows.Forms.GroupBox grpbxIP;
        private System.Windows.Forms.TextBox txtip1;
        private System.Windows.Forms.TextBox txtip2;
        private System.Windows.Forms.TextBox txtip3;
        private System.Windows.Forms.TextBox txtip4;
        private System.Windows.Forms.Label lblCapPort;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.Button btnIPwrite;
        private System.Windows.Forms.GroupBox grpCurr;
        private System.Windows.Forms.Label lblStartCurrent;
        private System.Windows.Forms.ComboBox cmbxStartCurrent;
        private System.Windows.Forms.Button btnStartCurrentRead;
        private System.Windows.Forms.Button btnStartCurrentSet;
        private System.Windows.Forms.Button button39;
        private System.Windows.Forms.GroupBox grpVolt;
        private System.Windows.Forms.Button button36;
        private System.Windows.Forms.Button button40;
        private System.Windows.Forms.Label lblVoltCell8;
        private System.Windows.Forms.GroupBox groupBox20;
        private System.Windows.Forms.Label lblCapAddress;
        private System.Windows.Forms.ComboBox comboBox5;
        private System.Windows.Forms.Button button20;
        private System.Windows.Forms.Label label125;
        private System.Windows.Forms.ComboBox comboBox3;
        private System.Windows.Forms.Button button21;
        private System.Windows.Forms.Label lblCapCellCount;
        private System.Windows.Forms.ComboBox comboBox4;
        private System.Windows.Forms.Button button10;
        private System.Windows.Forms.Button button9;
        private System.Windows.Forms.Button button41;
        private System.Windows.Forms.GroupBox groupBox21;
        private System.Windows.Forms.Label label144;
        private System.Windows.Forms.TextBox txtBarcode;
        private System.Windows.Forms.ComboBox cmbxBarcode;
        private System.Windows.Forms.Button button48;
        private System.Windows.Forms.Label lblPackNo;
        private System.Windows.Forms.TextBox txtPksn;
        private System.Windows.Forms.ComboBox cmbxPksn;
        private System.Windows.Forms.Button btnPackSn;
        private System.Windows.Forms.Label lblPkLength;
        private System.Windows.Forms.GroupBox groupBox22;
        private System.Windows.Forms.ComboBox cmbxInverterList;
        private System.Windows.Forms.TabPage tbPageExportHistory;
        private System.Windows.Forms.ListBox lstTableNames;
        private System.Windows.Forms.GroupBox groupBox23;
        private System.Windows.Forms.CheckBox chkEmail;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Label lblEmailStar;
        private System.Windows.Forms.Label lblCapSender;
        private System.Windows.Forms.TextBox txtSender;
        private System.Windows.Forms.Label lblSenderStar;
        private System.Windows.Forms.Button btnExportHistory;
        private System.Windows.Forms.Button btnDeletetb;
        private System.Windows.Forms.Button btnDeletetb_all;
        private System.Windows.Forms.TabPage tbpgCmd;
        private System.Windows.Forms.DataGridView grdRecAndSend;
        private System.Windows.Forms.Panel panelCmd;
        private System.Windows.Forms.CheckBox chkIsRecSendShow;
        private System.Windows.Forms.Button btnCmdListClear;
        private System.Windows.Forms.Button btnCutImage;
        private System.Windows.Forms.TabPage tbpgUpperSetting;
        private System.Windows.Forms.GroupBox groupBox24;
        private System.Windows.Forms.Label lblCapUpperName;
        private System.Windows.Forms.TextBox txtUpperName;
        private System.Windows.Forms.Label lblCapProtocolVer;
        private System.Windows.Forms.TextBox txtProtocolVer;
        private System.Windows.Forms.Label lblCapStoreMax;
        private System.Windows.Forms.TextBox txtStoreMaxInput;
        private System.Windows.Forms.CheckBox chkShowBmsSN;
        private System.Windows.Forms.CheckBox chkShowPackSN;
        private System.Windows.Forms.CheckBox chkIsShowLogo;
        private System.Windows.Forms.CheckBox chkAutoConnect;
        private System.Windows.Forms.CheckBox chkParamSettingShow;
        private System.Windows.Forms.CheckBox chkIsCurrGroupShow;
        private System.Windows.Forms.CheckBox chkIsVoltGroupShow;
        private System.Windows.Forms.CheckBox chkIP;
        private System.Windows.Forms.Button btnUpperSettingSave;
        private System.Windows.Forms.TabPage tbpgHelp;
        private System.Windows.Forms.TabControl tbcHelp;
        private System.Windows.Forms.TabPage tbpgGuide;
        private System.Windows.Forms.TextBox txtGuid;
        private System.Windows.Forms.TabPage tbpgHistoryVer;
        private System.Windows.Forms.TextBox txtHistoryVer;
        private System.Windows.Forms.PictureBox picBook;
        private DevComponents.DotNetBar.Controls.ProgressBarX prBar;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel31;
        private System.Windows.Forms.PictureBox pcIcon;
        private System.Windows.Forms.Label lblMsgContent;
        private System.IO.Ports.SerialPort bms_SerialPort;
        private System.Windows.Forms.ContextMenuStrip ctxtMsp;
        private System.Windows.Forms.ToolStripMenuItem tsmiRecord;
        private System.Windows.Forms.ContextMenuStrip ctxtMspLanguage;
    }
}
