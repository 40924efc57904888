using System;
using Microsoft.Maui.Controls;

namespace DalbeTix.Controls
{
	public class ResizableListView : ListView
    {
        /// <summary>
        /// Occurs when data changed.
        /// </summary>
        public event EventHandler<EventArgs> DataChanged;

        /// <summary>
        /// Ons the data changed.
        /// </summary>
        public void OnDataChanged()
        {
            // Copies the delegate so that a handler removed in the meantime cannot leave a null to
            // invoke.
            var handler = DataChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
