// The library's example: the host's part on the simulated card (stubs/YKCat2), no more.
using System;
using System.Diagnostics;
using System.Threading;
using IxroNix.Data;
using IxroNix.YKM;
using YKCat2;

static class Program
{
    static void WaitFor(Func<bool> done)
    {
        var sw = Stopwatch.StartNew();
        while (!done() && sw.ElapsedMilliseconds < 5000) Thread.Sleep(5);
    }

    static void Main()
    {
        PLC.Run();                                                    // the soft-PLC scan
        Console.WriteLine("Init: " + YK_Controler.Init(ShareMemoryType.Memory, "Example", true));
        YK_Controler.X_Bytes = 4;
        YK_Controler.Y_Bytes = 4;
        var lamp = new DigitalOutput(0, 0.00);                        // card byte 0, bit 0
        YK_Controler.Card.ControlerY.Add(lamp);
        var sensor = new DigitalInput(0, 1.00, 2.0);                  // card byte 2, bit 0 -> X[1.00]
        YK_Controler.Enable = true;

        YK_Axis x = YK_Controler.Card.Axis[0];
        x.PowerOn = true;
        WaitFor(() => x.PowerOn);
        x.Homeing = true;
        WaitFor(() => x.IsHomed);
        Console.WriteLine($"axis 0: power {x.PowerOn}, homed {x.IsHomed}, position {x.Position:0.000}");

        Action jog = () => YK_Controler.JOG(true, x, 0.5, 500);       // the machine program's scan part
        PLC.Work += jog;
        Thread.Sleep(20);                                             // its edges settle first
        x.Jog_P = true;
        WaitFor(() => x.Position >= 0.5 && !x.Busy);
        x.Jog_P = false;
        Thread.Sleep(20);
        PLC.Work -= jog;
        Console.WriteLine($"jogged to {x.Position:0.000}");

        YK_Controler.PMove(x, 100, 10, YK_Controler.Posi_Mode.绝对);
        Thread.Sleep(20);
        WaitFor(() => !x.Busy);
        Console.WriteLine($"moved to {x.Position:0.000}");

        unsafe { x.DotPosition[1] = 25; x.DotMaxVel[1] = 200; }       // taught point 1 of axis 0
        bool start = true;
        Action dot = () => { YK_Controler.Dot_PRun(x, (ushort)1, true, start); start = false; };
        PLC.Work += dot;                                              // the step, once per scan
        Thread.Sleep(20);
        WaitFor(() => !PLC.DotBusy);
        PLC.Work -= dot;
        Console.WriteLine($"taught point 1: {x.Position:0.000}, DotFlag {x.DotFlag(1)}, run time {x.RunTime * 1000.0 / Stopwatch.Frequency:0} ms");

        lamp.Out = true;
        PLC.Y[0.01] = true;                                           // written by the scan
        SimCard.SetInput(2, 0, true);                                 // a part arrives at the sensor
        Thread.Sleep(20);
        YKE_BOOL bit1 = default;
        ProCon.YKM_ReadDigitalOutputBit(0, 0, 1, ref bit1);
        Console.WriteLine($"lamp {lamp.Out}, Y0.01 on card {bit1}, sensor {sensor.Input}, X1.00 {PLC.X[1.00]}");

        var valve = new DigitalOutput(1, 0.02);                       // glue valve, card byte 0 bit 2
        YK_Controler.Card.ControlerY.Add(valve);
        valve.Y_EX = true;                                            // driven by the card's group, read back into Y
        var glue = new DispensingXYZ(0, x, YK_Controler.Card.Axis[1], YK_Controler.Card.Axis[2]);
        YK_Controler.Groups.Add(glue.ToGroup());                      // Groups[GroupIndex]
        glue.Path_Param();                                            // card group over axes 0,1,2, buffer 4096
        glue.Output_Out(valve, true, 0, Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_START_IMMEDIATELY, mark: 1);
        glue.BufDelay(200, 2);                                        // glue for 200 ms
        glue.Output_Out(valve, false, 0, Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_START_IMMEDIATELY, mark: 3);
        glue.Execute();
        WaitFor(glue.CheckBufferOK);
        Console.WriteLine($"dispensed: valve {PLC.Y[0.02]}, mark {glue.GetCurMark()}, free {glue.GetFreeBuffer()}");

        YK_Controler.Colse();
        Thread.Sleep(20);
        PLC.Stop();
        Console.WriteLine($"closed: power {x.PowerOn}");
    }
}
