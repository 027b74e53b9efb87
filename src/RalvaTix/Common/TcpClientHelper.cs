/*
 * Wraps a TcpClient for blocking send and receive calls that report failure instead of throwing.
 * Connect returns 0 or -1. SendData only logs errors, and ReceiveData returns null when a read
 * fails or times out.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace RalvaTix.Common
{
    public class TcpClientHelper
    {
        TcpClient client;
        private int timeoutMilliseconds = 500;
        public int retryCount;
        public TcpClientHelper()
        {
            client = new TcpClient();
        }
        public TcpClientHelper(string localip)
        {
            IPAddress LocalIP = IPAddress.Parse(localip); //本地Ip作为源IP
            // Port 0 binds the chosen local address to a port picked by the OS.
            client = new TcpClient(new IPEndPoint(LocalIP, 0));
        }

        public int Connect(string ipAddress, int port)
        {
            int result = -1;
            try
            {
                client.Connect(ipAddress, port);
                // With a 500 ms receive timeout, a Read that gets nothing throws, and ReceiveData
                // returns null.
                client.ReceiveTimeout = 500;//设置接收超时时间
                result = 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("连接失败: " + ex.Message);
            }
            return result;
        }

        public void SendData(byte[] bytes)
        {
            try
            {
                client.GetStream().Write(bytes, 0, bytes.Length);
                Console.WriteLine("发送数据: " + BitConverter.ToString(bytes));
            }
            catch (Exception ex)
            {
                Console.WriteLine("发送数据失败: " + ex.Message);
            }
        }

        public byte[] ReceiveData()
        {
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] buffer = new byte[1024];
                // A single Read returns up to 1024 bytes, so one message may come back split or
                // merged. It returns 0 when the peer closes, which gives an empty array.
                int bytesRead = stream.Read(buffer, 0, buffer.Length);
                byte[] receivedBytes = new byte[bytesRead];
                Array.Copy(buffer, receivedBytes, bytesRead);
                Console.WriteLine("接收数据: " + BitConverter.ToString(receivedBytes));
                // The counter is reset only after a successful read.
                retryCount = 0;
                return receivedBytes;
            }
            catch (Exception ex)
            {
                Console.WriteLine("接收数据失败: " + ex.Message);
                return null;
            }
        }

        public void SetTimeout(int milliseconds)
        {
            timeoutMilliseconds = milliseconds;
        }
        public void Close()
        {
            client.Close();
        }
    }
}
