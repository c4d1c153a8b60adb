using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Runtime.InteropServices;

namespace Quaratia.Platform.Win32.WPF.Controls
{
    internal class WPFRolloverList : System.Windows.Controls.ListView, System.Windows.Markup.IComponentConnector
    {
        private bool _contentLoaded;

        public WPFRolloverList()
            : base()
        {
            this.InitializeComponent();

            this.HorizontalContentAlignment = HorizontalAlignment.Center;
            
            this.SelectionMode = System.Windows.Controls.SelectionMode.Single;
        }

         [System.Diagnostics.DebuggerNonUserCodeAttribute()]
         [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
         [ComVisible(true)]
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Quaratia;component/platform/win32/wpf/controls/wpfrolloverlist.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}
