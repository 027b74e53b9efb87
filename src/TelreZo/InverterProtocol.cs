namespace TelreZo
{
    /// <summary>
    /// 逆变器协议：InverterList.xml 中的一项，绑定到 cmbxInverterList（DisplayMember Name，ValueMember Value）
    /// </summary>
    public class InverterProtocol
    {
        public string Name { get; set; }
        public byte Value { get; set; }
    }
}
