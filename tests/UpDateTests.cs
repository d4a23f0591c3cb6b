using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using LorsaVo;
using Xunit;

// Every test that makes a window stays in this one class (Mono's WinForms has one X connection).
public class UpDateTests : IDisposable
{
    const string Port = "/dev/ttyUSB9", BoardEnd = "/tmp/updater-board";
    static readonly byte[] Connect = { 0x45, 0x0D, 0x0B, 0, 0, 0, 0, 0, 0, 0, 0x5A, 0x45 };
    readonly UpDate form = new UpDate();
    readonly List<string> captions = new List<string>();
    Process socat;

    public UpDateTests() { form.Show(); }

    public void Dispose()
    {
        form.Close();
        if (socat != null) EndBoard();
    }

    T Get<T>(string name) => (T)typeof(UpDate).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

    void Click(string handler) => typeof(UpDate).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });

    // Runs the action, closing each message box that it shows and keeping the box's caption.
    void CloseBoxes(Action action)
    {
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList()) { captions.Add(box.Text); box.Close(); }
        };
        timer.Start();
        action();
        timer.Stop();
    }

    // The board's serial line: a socat pseudo-terminal pair, one end linked as a serial port.
    void StartBoard()
    {
        socat = Process.Start("socat", $"pty,raw,echo=0,link={Port} pty,raw,echo=0,link={BoardEnd}");
        while (!File.Exists(Port) || !File.Exists(BoardEnd)) Thread.Sleep(20);
    }

    void EndBoard()
    {
        socat.Kill();
        socat.WaitForExit();
        File.Delete(Port);
        File.Delete(BoardEnd);
        socat = null;
    }

    void ChooseBoard()
    {
        StartBoard();
        Get<Button>("btn_reset").PerformClick();
        Get<ComboBox>("comb_port").SelectedItem = Port;
    }

    // The board's answer and the runtime's DataReceived, played together as comm_DataReceived takes it.
    void Answer(byte answer)
    {
        form.Recvbuf[form.recvcnt++] = answer;
        form.RecvDataOperation();
    }

    static byte[] Read(Stream board, int count)
    {
        var frame = new byte[count];
        var reading = Task.Run(() => { for (int n = 0, r = 1; n < count && r > 0; n += r) r = board.Read(frame, n, count - n); });
        Assert.True(reading.Wait(5000), "the board got no frame");
        return frame;
    }

    [Fact]
    public void WindowOpensWithCheckCodeAndPorts()
    {
        Assert.Matches("^[0-9]{6}$", Get<TextBox>("textBox1").Text);
        Assert.Equal("000/912", Get<Label>("txt_state").Text);
        Assert.False(Get<Button>("btn_update").Enabled);
        Assert.False(Get<ProgressBar>("progressBar1").Visible);
        string[] ports = SerialPort.GetPortNames();
        Array.Sort(ports);
        Assert.Equal(ports, Get<ComboBox>("comb_port").Items.Cast<string>());
    }

    [Fact]
    public void WrongActivationCodeIsRefused()
    {
        string checkCode = Get<TextBox>("textBox1").Text;
        Get<TextBox>("textBox2").Text = "000000";
        CloseBoxes(() => Get<Button>("button1").PerformClick());
        Assert.Equal(new[] { "" }, captions);
        Assert.False(Get<Button>("btn_update").Enabled);
        Assert.Equal(checkCode, Get<TextBox>("textBox1").Text);
    }

    [Fact]
    public void FirmwareIsParsedIntoHex()
    {
        var expected = new byte[form.hex.Length];
        for (int i = 0; i < 32; i++) expected[i] = (byte)i;                          // 0x2800-0x281F
        new byte[] { 0xA5, 0x5A, 0xC3, 0x3C }.CopyTo(expected, 0x10000 - 0x2800);    // 0x10000-0x10003
        Assert.Equal(expected, form.hex);

        var flags = BindingFlags.NonPublic | BindingFlags.Instance;       // a record cut short is told of
        typeof(UpDate).GetField("allcode", flags).SetValue(form, ":020000040000FA\n:1028000000010203");
        typeof(UpDate).GetField("cntcode", flags).SetValue(form, 0);
        CloseBoxes(() => { while ((bool)typeof(UpDate).GetMethod("ParseHexRecord", flags).Invoke(form, null)) { } });
        Assert.Equal(new[] { "错误" }, captions);
    }

    [Fact]
    public void RefreshListsTheBoardAndChoosingItSetsThePort()
    {
        ChooseBoard();
        Assert.Contains(Port, Get<ComboBox>("comb_port").Items.Cast<string>());
        var port = Get<SerialPort>("serialPort");
        Assert.Equal(Port, port.PortName);
        Assert.Equal(115200, port.BaudRate);
        Assert.True(port.DtrEnable);
    }

    [Fact]
    public void UpdateSendsTheFirmwareToTheBoard()
    {
        ChooseBoard();
        using (var board = new FileStream(BoardEnd, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            Click("btn_update_Click");
            Assert.False(Get<Button>("btn_update").Enabled);          // no second start mid-transfer
            Assert.Equal(Connect, Read(board, 12));
            Answer(0x32);                                             // the board wants more time
            Answer(0x06);
            Assert.Equal(Connect, Read(board, 12));
            Answer(0x06);
            Assert.Equal(Connect, Read(board, 12));
            Answer(0x06);
            Assert.Equal(new byte[] { 0x45, 0x0D, 0x0C, 0, 0, 0, 0, 0, 0, 0, 0x5A, 0x45 }, Read(board, 12));
            var image = new List<byte>();
            for (int offset = 0; offset < 912 * 128; offset += 128)
            {
                Answer(0x06);
                byte[] frame = Read(board, 132);
                Assert.Equal(new[] { (byte)(offset >> 8), (byte)(offset & 0xFF) }, frame.Skip(1).Take(2));
                Assert.Equal((byte)(frame.Take(131).Sum(b => b) + 0x45), frame[131]);
                image.AddRange(frame.Skip(3).Take(128));
            }
            Assert.Equal(form.hex.Take(912 * 128), image);
            Assert.Equal("升级完成！", Get<Label>("txt_state").Text);
            Assert.False(Get<SerialPort>("serialPort").IsOpen);
        }
    }

    [Fact]
    public void UpdateMistakesAreReported()
    {
        var port = Get<SerialPort>("serialPort");
        CloseBoxes(() => Click("btn_update_Click"));                  // no port chosen
        Assert.Equal(new[] { "提示" }, captions);
        Assert.False(port.IsOpen);

        ChooseBoard();
        EndBoard();
        CloseBoxes(() => Click("btn_update_Click"));                  // the chosen port has gone away
        Assert.Equal(new[] { "提示", "错误" }, captions);
        Assert.Equal("通信失败", Get<Label>("txt_state").Text);

        ChooseBoard();
        Click("btn_update_Click");
        Assert.True(port.IsOpen);
        CloseBoxes(() => Answer(0xff));                                // the board's line breaks
        Assert.Equal(new[] { "提示", "错误", "错误" }, captions);
        Assert.False(port.IsOpen);
    }
}
