using System;
using System.Drawing;

namespace com.ibm.team.foundation.ui.explorer.utils
{
    /// <summary>An icon that its user disposes of once its handle has been copied (into a menu bitmap, say).</summary>
    public sealed class WrapperIcon : IDisposable
    {
        public WrapperIcon(Icon icon)
        {
            Ico = icon;
        }

        public Icon Ico { get; private set; }

        public void Dispose()
        {
            if (Ico != null)
            {
                Ico.Dispose();
                Ico = null;
            }
        }
    }
}
