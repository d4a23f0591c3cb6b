/*
 * Runs a firmware upgrade over a serial port: on load it reads an Intel HEX image embedded in the
 * assembly, unpacks its data records into the flat hex buffer and lists the available ports.
 * Clicking update opens the chosen port and sends a connect command. From then on each received
 * byte drives RecvDataOperation, where every 0x06 reply advances step through repeated connects,
 * then the update command, then one 132-byte block per reply until 912 blocks are sent. step,
 * sendcnt, recvcnt and the buffers are shared between the UI thread and the serial event thread,
 * so control changes go through Invoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;

namespace LorsaVo
{
    public partial class UpDate : Form
    {
        /// <summary>
        /// Counts the type 04 records seen so far while parsing, which selects the 64 KB segment
        /// that later data records are placed into.
        /// </summary>
        public int writestep = 0;

        public UpDate()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Protocol state: 1 to 3 while connecting, 4 while sending blocks, 5 once all blocks are
        /// sent, 0 after an error.
        /// </summary>
        public int step = 0;
        public int recvcnt = 0;        //接收数量
        public int sendcnt = 0;        //发送数量
        public int g_writebytes = 0;   //写入数量
        /// <summary>
        /// Outgoing block frame: bytes 1 and 2 hold sendcnt high then low, bytes 3 to 130 hold 128
        /// image bytes, byte 131 holds the checksum.
        /// </summary>
        public byte[] Sendbuf = new byte[1024];
        public byte[] Recvbuf = new byte[1024];
        /// <summary>
        /// 147456 bytes; only the first 912 * 128 = 116736 are sent.
        /// </summary>
        public byte[] hex = new byte[8 * 128 * 144];

        //起始位置：45 0D 0B 00 00 00 00 00 00 00 5A 45  
        byte[] Send_Connect = { 0x45, 0x0D, 0X0B, 0X00, 0X00, 0X00, 0X00, 0X00, 0X00, 0X00, 0x5A, 0x45 };
        /// <summary>
        /// Same 12-byte layout as Send_Connect; only the third byte differs.
        /// </summary>
        byte[] Send_Update = { 0x45, 0x0D, 0X0C, 0X00, 0X00, 0X00, 0X00, 0X00, 0X00, 0X00, 0x5A, 0x45 };



        private void UpDate_Load(object sender, EventArgs e)
        {
            textBox1.Text = GenerateCheckCode(6);
            // Clears exactly the region that gets sent, so addresses the HEX file does not cover
            // go out as zero.
            for (int i = 0; i < 912 * 128; i++)
                hex[i] = 0;
            g_writebytes = 0;//写入数量
            txt_state.Text = "000/912";
            // Must be reset before parsing because data placement depends on it.
            writestep = 0;
            allcode = new System.IO.StreamReader(GetType().Assembly.GetManifestResourceStream("LorsaVo.firmware.hex")).ReadToEnd();//随程序附带的固件
            cntcode = 0;
            // Each call consumes one record; parsing stops at the end-of-file record or on an
            // error.
            while (ParseHexRecord()) { }    //提取数据

            //获取所有串口
            string[] port = SerialPort.GetPortNames();
            Array.Sort(port);
            comb_port.Items.Clear();
            // Leaves serialPort set to the last port in sorted order until the user picks one.
            foreach (string s in port)
            {
                serialPort.PortName = s;
                serialPort.BaudRate = 115200;
                comb_port.Items.Add(s);
            }
            progressBar1.Visible = false;
        }

        private byte checksum(byte[] array, int length) //获取校验和
        {
            byte temp = 0;
            // Sums bytes 0 to length-2, leaving out the last slot where the result is stored; for
            // a 132-byte frame that is bytes 0 to 130.
            for (int i = 0; i < length - 1; i++)
            {
                temp += array[i];
            }
            // The byte sum wraps modulo 256 before and after adding 0x45.
            return (byte)(temp + 0x45);
        }


        private int chartoint(char word) //字符转整数
        {
            int temp = word;
            // Works on character codes: '0' to '9' give 0 to 9, 'A' to 'F' and 'a' to 'f' give 10
            // to 15.
            if (temp > 47 && temp < 58)     //0-9
            {
                temp -= 48;
                return temp;
            }
            else if (temp > 64 && temp < 71)   //A - F大写
            {
                temp -= 55;
                return temp;
            }
            else if (temp > 96 && temp < 103)  //a - f小写
            {
                temp -= 87;
                return temp;
            }
            else
            {
                // An invalid character only shows a message; parsing continues using 0 for that
                // digit.
                MessageBox.Show("发现无效字符", "错误！");
                return 0;
            }
        }
        private bool ParseHexRecord() //解析字符串
        {
            string temp;
            int data1, data2, add;
            int length = 0;
            try
            {
                while (cntcode + length < allcode.Length && (allcode[cntcode + length] != ':' || length == 0)) length++; //==0 是为了跳过开始标志     
                temp = allcode.Substring(cntcode, length);
                cntcode += length;
                // Characters 7 and 8 are the record type; 1 and 2 are the byte count, 3 to 6 the
                // 16-bit address, data starts at 9.
                data1 = chartoint(temp[7]);
                data1 <<= 4;
                data1 += chartoint(temp[8]);
                if (data1 == 0)     //数据代码
                {
                    data2 = chartoint(temp[1]);
                    data2 <<= 4;
                    data2 += chartoint(temp[2]);  //数据长度
                    add = chartoint(temp[3]);
                    add <<= 4;
                    add += chartoint(temp[4]);
                    add <<= 4;
                    add += chartoint(temp[5]);
                    add <<= 4;
                    add += chartoint(temp[6]);
                    for (int i = 0; i < data2; i++)
                    {
                        data1 = chartoint(temp[9 + i * 2]);
                        data1 <<= 4;
                        data1 += chartoint(temp[10 + i * 2]);//int  temp 为数据2

                        // Maps the address into the buffer: address 0x2800 (10240) in the first
                        // segment goes to index 0, and address 0 in the second segment goes to
                        // 65536 - 10240 = 55296. A data record before any type 04 record gives a
                        // negative index, which throws and lands in the catch.
                        hex[add + i - 10 * 1024 + (writestep - 1) * 64 * 1024] = (byte)data1;//地址由开始写 到0事结束 
                    }
                    return true;
                }
                else if (data1 == 1)    //结束代码
                {
                    return false;
                }
                else if (data1 == 4)    //段号
                {
                    // Only the count of type 04 records is used; the address they carry is not
                    // read.
                    writestep++;
                    return true;
                }
                // Other record types are skipped.
                return true;
            }
            catch (Exception)
            {
                // Also reached when the text ends without an end-of-file record, since the empty
                // record has no character 7.
                MessageBox.Show("固件数据无效！", "错误");
                return false;
            }
        }

        private void btn_reset_Click(object sender, EventArgs e)
        {
            string[] port = SerialPort.GetPortNames();

            if (serialPort.IsOpen)
            {
                serialPort.Close();
                progressBar1.Value = 0;
                btn_update.Enabled = true;

            }
            Array.Sort(port);
            comb_port.Items.Clear();
            // Re-lists the ports without resetting the baud rate set elsewhere.
            foreach (string s in port)
            {
                serialPort.PortName = s;             //设置端口号：const
                comb_port.Items.Add(s);
            }

        }


        public void Clear_Recvbuf()
        {
            for (int i = 0; i < Recvbuf.Length; i++)
            {
                Recvbuf[i] = 0xff;
            }
            recvcnt = 0;        //清空计数
        }
        /// <summary>
        /// Takes byte 2 as the frame length and sums the bytes before the last one, without the
        /// 0x45 that checksum adds.
        /// </summary>
        public byte DataSum(byte[] array)
        {
            byte temp = 0;
            for (int i = 0; i < array[2] - 1; i++)
                temp += array[i];
            return temp;
        }

        public void RecvDataOperation()
        {
            // Replies are handled one byte at a time; every handled case returns recvcnt to 0 so
            // the next byte lands in Recvbuf[0] again.
            if (recvcnt == 1)
            {
                switch (Recvbuf[0])
                {
                    case 0x32:        //接收完现有的数据，但没接受完全部数据    
                        recvcnt = 0;
                        break;

                    case 0x00:        //接收数据异常
                        recvcnt = 0;
                        break;

                    case 0xff:        //串口关闭，接收中断
                        serialPort.DataReceived -= comm_DataReceived;
                        serialPort.Close();
                        step = 0;
                        this.Invoke(new EventHandler(delegate { btn_update.Enabled = true; }));
                        MessageBox.Show("通信错误！", "错误");
                        Clear_Recvbuf();
                        break;

                    case 0x06:        //接收到数据
                        recvcnt = 0;    //清空计数
                        // The click sent the first connect with step 1, so connect goes out three
                        // times in all before step reaches 3.
                        if (step < 3)   //3 次连接
                        {
                            step++;
                            serialPort.Write(Send_Connect, 0, Send_Connect.Length);
                            System.Threading.Thread.Sleep(50);
                        }
                        else if (step == 3)  //开始升级
                        {
                            serialPort.Write(Send_Update, 0, Send_Update.Length);
                            System.Threading.Thread.Sleep(10);
                            step = 4;                       //下一步，同步
                        }
                        else if (step == 4)
                        {
                            // Block building runs on the UI thread through Invoke, which waits for
                            // it, so sendcnt has advanced before the write and the check below.
                            this.Invoke(new EventHandler(delegate
                            {
                                progressBar1.Value += 1;
                                g_writebytes++;
                                txt_state.Text = g_writebytes.ToString("000") + "/912";
                                Sendbuf[1] = (byte)(sendcnt >> 8);
                                Sendbuf[2] = (byte)(sendcnt & 0xFF);
                                for (int i = 0; i < 128; i++)
                                {
                                    Sendbuf[3 + i] = hex[sendcnt + i];
                                }
                                Sendbuf[131] = checksum(Sendbuf, 132);
                                sendcnt += 128;
                            }));
                            serialPort.Write(Sendbuf, 0, 132);
                            System.Threading.Thread.Sleep(20);
                            // After 912 acknowledged blocks sendcnt equals 116736; a later 0x06
                            // with step 5 changes nothing.
                            if (sendcnt == 912 * 128)//写完清除串口并关闭
                            {
                                step = 5;       //升级完成标识
                                this.Invoke(new EventHandler(delegate
                                {
                                    
                                    txt_state.Text = "升级完成！";
                                    progressBar1.Value = progressBar1.Maximum;
                                    progressBar1.Visible = false;
                                    progressBar1.Value = 0;
                                    btn_update.Enabled = true;
                                }));
                                serialPort.DataReceived -= comm_DataReceived;
                                serialPort.Close();
                            }
                        }
                        break;

                    default:
                        recvcnt = 0;//清空计数
                        break;
                }
            }
        }
        #region 接收
        public void comm_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                if (serialPort.IsOpen)
                {
                    // Runs on the serial port's event thread; reads one byte per event.
                    Recvbuf[recvcnt++] = (byte)serialPort.ReadByte();
                    serialPort.ReceivedBytesThreshold = 1;
                    // Removing and re-adding keeps exactly one subscription of this handler.
                    serialPort.DataReceived -= comm_DataReceived;
                    serialPort.DataReceived += comm_DataReceived;
                    RecvDataOperation();
                }
            }
            catch (Exception)
            {
                // Any read or handling error closes the port and returns to the idle state.
                recvcnt = 0;
                serialPort.Close();
                step = 0;
                this.Invoke(new EventHandler(delegate { btn_update.Enabled = true; }));
                MessageBox.Show("通信错误！", "错误");
            }
        }

        #endregion
        private void btn_update_Click(object sender, EventArgs e)
        {
            if (comb_port.Text == "") MessageBox.Show("请选择合适端口！", "提示");
            else
            {
                g_writebytes = 0;
                progressBar1.Value = 0;
                txt_state.ForeColor = Color.Green;
                progressBar1.Visible = true;
                try
                {
                    if (!serialPort.IsOpen) serialPort.Open();
                    // Removing first keeps repeated clicks from attaching the handler twice.
                    serialPort.DataReceived -= comm_DataReceived;
                    serialPort.DataReceived += comm_DataReceived;
                    step = 1;
                    btn_update.Enabled = false;
                    sendcnt = 0;
                    // step 1 means this first connect has been sent; the device's 0x06 reply
                    // continues the exchange in RecvDataOperation.
                    serialPort.Write(Send_Connect, 0, Send_Connect.Length);
                }
                catch (Exception)
                {
                    serialPort.Close();
                    btn_update.Enabled = true;
                    txt_state.Text = "通信失败";
                    txt_state.ForeColor = Color.Red;
                    MessageBox.Show("串口无效！", "错误");
                }
            }

        }

        #region 波特率选择

        private void comb_port_SelectedIndexChanged(object sender, EventArgs e)
        {
            serialPort.PortName = comb_port.Text;
            serialPort.BaudRate = 115200;
            serialPort.DtrEnable = true;

        }
        #endregion

        private void timer1_Tick(object sender, EventArgs e)
        {
        }

       

        private void label4_Click(object sender, EventArgs e)
        {

        }

        private System.IO.Ports.SerialPort serialPort;

        private string allcode;
        private int cntcode;


       
        private string GenerateCheckCode(int length)
        {//产生指定位数的随机数字码
            // Each digit is 0 to 9, so the code can start with 0; a new Random is made on each
            // call.
            Random random = new Random();
            string code = "";
            for (int i = 0; i < length; i++)
                code += random.Next(10).ToString();
            return code;
        }

        private void button1_Click(object sender, EventArgs e)
        {//点击激活的时候验证用户输入的固态激活码是否正确
            // The typed code must equal the string DesClass.DESEncrypt returns for the displayed
            // digits with the fixed key.
            if (textBox2.Text != DesClass.DESEncrypt(textBox1.Text, "DES_KEY_"))
            {
                MessageBox.Show("激活码不匹配！");
            } 
            else{
                // A new code is shown after each match, so a typed code fits only the digits it
                // was made for.
                textBox1.Text = GenerateCheckCode(6);//验证成功即重新产生数字码，生成新随机码
                btn_update.Enabled = true;//升级按键启用
            }
        }
    }
}
