using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using Quaratia.Diagnostics;
using Quaratia.GarbageCollection;


namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// Dumb container class, just so I can see what's
    /// going on. Makes it easier to extend the container
    /// in some appropriate way.
    /// </summary>
    internal class AmlControlBase : AlignPadLayoutPanel
    {
        // For debugging.
        private static List<bool> ActiveDialogs = new List<bool>();
        private static int Number; // for debugging, assigned by overload
        private int MyNumber = -1;
        private string MyName;
        public void AddInstance(string name)
        {
            // Number and ActiveDialogs grow together, one step per call, so MyNumber is the index
            // of this instance's own entry. The list never shrinks, so entries are only ever
            // flipped to false.
            MyNumber = Number++;
            this.MyName = name;
            ActiveDialogs.Add(true);
            string s = this.MyName + " -- ";
            for (int i = 0; i < ActiveDialogs.Count; i++)
            {
                if (ActiveDialogs[i])
                {
                    s += i + ", ";
                }
            }
        }
        ~AmlControlBase()
        {
            IanDebug.Print("AmlControlBase ~AmlControlBase {0}, {1}, {2}, {3}", this.GetType().FullName, this, MyNumber, MyName);
            // A value of -1 means AddInstance never ran, so this instance has no entry to clear.
            if (MyNumber != -1)
            {
                ActiveDialogs[MyNumber] = false;
            }
        }
        public override void Dispose()
        {
            base.Dispose();
            IanDebug.Print("AmlControlBase Dispose {0}, {1}, {2}, {3}", this.GetType().FullName, this, MyNumber, MyName);

            AxGC.SuppressFinalize(this);
        }
    } // end of AmlControlBase
} // namespace 
