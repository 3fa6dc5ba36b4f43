using System;
using System.Linq;
using System.Windows.Forms;

namespace NORVELIN
{
    static class Program
    {
        /// <summary>The menu; its arguments are settings options ("/Name=value"), handed on to the simulator.</summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new MainForm(args.ToList()));
        }
    }
}
