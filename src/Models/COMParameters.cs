using System;

namespace LanroVel.Models
{
    /// <summary>
    /// The dataset of a logger read over a serial port; the views only test for this type.
    /// </summary>
    [Serializable]
    public class COMParameters : Parameters
    {
    }
}
