/*
 * Checks whether a serial port name belongs to a CP210 device by asking WMI for Plug and Play
 * entities whose display name contains "(COM", then matching each name against the bracketed port
 * name and the text "CP210".
 */
using System;
using System.Linq;
using System.Management;

namespace LanroVel.Devices.COM
{
    class CP210
    {
        public static bool GetPortNameIsCP210(string iPortName)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("select * from Win32_PnPEntity where Name like " + "'%(COM%'"))
                {
                    using (ManagementObjectCollection PnPDevCol = searcher.Get())
                    {
                        foreach (ManagementObject container in PnPDevCol)
                        {
                            // Each enumerated ManagementObject is disposed as soon as it has been
                            // checked, including the one that causes the early return.
                            using (container)
                            {
                                if (container.Properties["Name"].Value != null)
                                {
                                    // The name ends with the port in brackets, e.g. "... (COM3)".
                                    String name = container.Properties["Name"].Value.ToString();
                                    // Including the brackets keeps near matches apart, e.g. "COM3"
                                    // matches a name ending "(COM3)" but not one ending "(COM31)".
                                    if (name.Contains("(" + iPortName + ")") && name.Contains("CP210"))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    return false;
                }
            }
            catch (Exception)
            {
                // Any WMI error is reported the same as no match, so callers cannot tell a failed
                // query from a non-CP210 port.
                return false;
            }
        }
    }
}
