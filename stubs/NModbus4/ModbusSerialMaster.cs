// Stand-in for NModbus4's Modbus.Device.ModbusSerialMaster (not served): a Modbus RTU master that
// frames requests (function 0x03 read holding registers, 0x10 write multiple registers) with the
// CRC-16 (polynomial 0xA001, start 0xFFFF, low byte first) over the serial port it is given, and
// checks each reply's address, function code and CRC. Time-outs are the port's own.
using System;
using System.IO;
using System.IO.Ports;

namespace Modbus.Device
{
    public class ModbusSerialMaster : IDisposable
    {
        private SerialPort port;

        private ModbusSerialMaster(SerialPort port)
        {
            this.port = port;
        }

        public static ModbusSerialMaster CreateRtu(SerialPort serialPort)
        {
            if (serialPort == null)
                throw new ArgumentNullException(nameof(serialPort));
            return new ModbusSerialMaster(serialPort);
        }

        public ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            byte[] reply = Request(slaveAddress, 0x03, new byte[]
            {
                (byte)(startAddress >> 8), (byte)startAddress, (byte)(numberOfPoints >> 8), (byte)numberOfPoints,
            }, 1 + 2 * numberOfPoints);
            if (reply[2] != 2 * numberOfPoints)
                throw new IOException("Modbus reply byte count " + reply[2] + " does not match " + numberOfPoints + " registers.");
            var registers = new ushort[numberOfPoints];
            for (int i = 0; i < numberOfPoints; i++)
                registers[i] = (ushort)((reply[3 + 2 * i] << 8) | reply[4 + 2 * i]);
            return registers;
        }

        public void WriteMultipleRegisters(byte slaveAddress, ushort startAddress, ushort[] data)
        {
            var body = new byte[5 + 2 * data.Length];
            body[0] = (byte)(startAddress >> 8);
            body[1] = (byte)startAddress;
            body[2] = (byte)(data.Length >> 8);
            body[3] = (byte)data.Length;
            body[4] = (byte)(2 * data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                body[5 + 2 * i] = (byte)(data[i] >> 8);
                body[6 + 2 * i] = (byte)data[i];
            }
            byte[] reply = Request(slaveAddress, 0x10, body, 4);
            if (reply[2] != body[0] || reply[3] != body[1] || reply[4] != body[2] || reply[5] != body[3])
                throw new IOException("Modbus reply does not echo the written address and quantity.");
        }

        public void Dispose()
        {
            port = null;
        }

        /// <summary>
        /// Sends address, function, body and CRC; reads the reply of address, function,
        /// replyDataLength bytes and CRC, and returns it without the CRC.
        /// </summary>
        private byte[] Request(byte slaveAddress, byte function, byte[] body, int replyDataLength)
        {
            if (port == null)
                throw new ObjectDisposedException(nameof(ModbusSerialMaster));
            var frame = new byte[body.Length + 4];
            frame[0] = slaveAddress;
            frame[1] = function;
            Array.Copy(body, 0, frame, 2, body.Length);
            ushort crc = Crc16(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);

            port.DiscardInBuffer();
            port.Write(frame, 0, frame.Length);

            byte[] head = ReadExactly(2);
            if (head[1] == (function | 0x80))
            {
                byte[] rest = ReadExactly(3);
                byte[] error = { head[0], head[1], rest[0], rest[1], rest[2] };
                CheckCrc(error);
                throw new IOException("Modbus slave " + head[0] + " answered function " + function + " with exception code " + rest[0] + ".");
            }
            byte[] tail = ReadExactly(replyDataLength + 2);
            var reply = new byte[2 + tail.Length];
            Array.Copy(head, reply, 2);
            Array.Copy(tail, 0, reply, 2, tail.Length);
            CheckCrc(reply);
            if (reply[0] != slaveAddress || reply[1] != function)
                throw new IOException("Modbus reply from slave " + reply[0] + " function " + reply[1] + " does not answer the request.");
            Array.Resize(ref reply, reply.Length - 2);
            return reply;
        }

        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
                read += port.Read(buffer, read, count - read);
            return buffer;
        }

        private static void CheckCrc(byte[] frame)
        {
            ushort crc = Crc16(frame, frame.Length - 2);
            if (frame[frame.Length - 2] != (byte)crc || frame[frame.Length - 1] != (byte)(crc >> 8))
                throw new IOException("Modbus reply CRC mismatch.");
        }

        private static ushort Crc16(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }
    }
}
