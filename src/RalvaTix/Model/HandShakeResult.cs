/*
 * Carries the outcome of a handshake: link type, protocol serial, protocol version and a custom
 * serial. The parameterless constructor keeps the field defaults of RS232, serial 2, version 11
 * and custom serial 0. The other constructor sets all four through the properties, which do no
 * validation and raise no change notification.
 */
using RalvaTix.Abstract;

namespace RalvaTix.Model
{
    public class HandShakeResult
    {
        private CommunicationLinkType linkType = CommunicationLinkType.RS232;

        public CommunicationLinkType LinkType { get => linkType; set => linkType = value; }

        private int protocolSerial = 2;// 构造默认为2

        public int ProtocolSerial { get => protocolSerial; set => protocolSerial = value; }

        private byte protocolVersion = 11;// 构造默认为11

        public byte ProtocolVersion { get => protocolVersion; set => protocolVersion = value; }

        private int customSerial;

        public int CustomSerial
        {
            get => customSerial;
            set => customSerial = value;
        }

        public HandShakeResult()
        {

        }


        public HandShakeResult(CommunicationLinkType linkType,
                               int protocolSerial,
                               byte protocolVersion,
                               int customSerial)
        {
            LinkType = linkType;
            ProtocolSerial = protocolSerial;
            ProtocolVersion = protocolVersion;
            CustomSerial = customSerial;
        }
    }
}
