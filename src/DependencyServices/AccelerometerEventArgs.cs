/*
 * Event data holding three axis readings X, Y and Z plus an Interval value, all doubles.
 */
using System;

namespace DalbeTix.DependencyServices
{
    public class AccelerometerEventArgs : EventArgs
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Interval { get; set; }
    }
}
