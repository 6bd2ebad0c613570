/*
 * Shows one message in an expander whose header joins the number and date with a space, with the
 * message text in UCtb, opened at creation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace BralaTo
{
    public partial class MainControl : UserControl
    {
        public MainControl(string Sent_number, string Sent_Date, string Sent_Msg )
        {
            // Must run first, because it creates myExpander and UCtb.
            InitializeComponent();

            myExpander.Header = (Sent_number + " " + Sent_Date);
            UCtb.Text = Sent_Msg;
            myExpander.IsExpanded = true;
        }
    }
}
