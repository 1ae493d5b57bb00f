using System;
using System.Runtime.InteropServices;

namespace LanroVel.Devices.COM
{
    /// <summary>
    /// The callback that CH341PT.DLL calls when a CH341 port is plugged in or pulled out.
    /// </summary>
    public delegate void CH341PT_NOTIFY_ROUTINE(int iDevIndexAndEvent);

    /// <summary>
    /// Declarations for exports of CH341PT.DLL. The DLL is loaded at the first call, so a missing
    /// DLL shows up then as a DllNotFoundException, not at startup.
    /// </summary>
    class CH340
    {
        /// <summary>
        /// 设置CH341设备检测修改状态后的通知方法
        /// </summary>
        /// <param name="iDeviceID"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        [DllImport("CH341PT.DLL")]
        public static extern bool CH341PtSetDevNotify(string iDeviceID, CH341PT_NOTIFY_ROUTINE dt);

        /// <summary>
        /// 使用CH341驱动程序时,根据Windows预定义系统符号名称的字符串,判断该串口是否是CH341虚拟的串口
        /// </summary>
        /// <param name="iPortName"></param>
        /// <returns></returns>
        [DllImport("CH341PT.DLL")]
        public static extern bool CH341PtNameIsCH341(string iPortName);

        /// <summary>
        /// PostMessage queues the message and returns at once without waiting for the window to
        /// handle it.
        /// </summary>
        [DllImport("User32.dll")]
        public extern static int PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
    }
}
