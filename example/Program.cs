/*
 * Builds the form, sends NewSymbol from both boxes to one handler that adds a tab-separated line
 * of symbol, description and type to the list and to the console, and binds the compare box to the
 * first one. State is restored before a provider is set and the symbols load. It is saved on
 * closing, while the control still exists. The provider is disposed only after Application.Run
 * returns.
 */
using log4net.Config;
using SymbolLookup;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TradeStation.MarketData.Interop;

namespace Example
{
    /// <summary>
    /// A short host for SymbolLookupControl: one lookup box loaded through a shared market data
    /// provider, a second one fed by the first, and the picked symbols listed and printed. The
    /// first box's state is kept in a file between runs.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Per-user path. The bytes from GetState are written and read back unchanged.
        /// </summary>
        static readonly string StateFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SymbolLookupExample.state");

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // log4net's basic setup sends log output to the console.
            BasicConfigurator.Configure();
            var form = new Form { Text = "Symbol Lookup", ClientSize = new Size(520, 400) };
            var lookup = new SymbolLookupControl { Location = new Point(80, 10), ControlSupportsFutures = true, NullValuePrompt = "Enter a symbol" };
            var compare = new SymbolLookupControl { Location = new Point(80, 40), ControlSupportsFutures = false, NullValuePrompt = "Enter a symbol" };
            var picked = new ListBox { Location = new Point(10, 70), Size = new Size(500, 320) };
            form.Controls.AddRange(new Control[]
            {
                new Label { Text = "Symbol", Location = new Point(10, 13), AutoSize = true }, lookup,
                new Label { Text = "Compare", Location = new Point(10, 43), AutoSize = true }, compare, picked
            });

            SymbolLookupControl.NewSymbolDelegate show = (sender, e) =>
            {
                var line = string.Format("{0}\t{1}\t{2}", e.Symbol, e.Description, e.Type);
                picked.Items.Add(line);
                Console.WriteLine(line);
            };
            lookup.NewSymbol += show;
            compare.NewSymbol += show;
            lookup.BindData(compare);
            if (File.Exists(StateFile))
            {
                lookup.SetState(File.ReadAllBytes(StateFile));
            }
            // Overwrites any earlier state file on each close.
            form.FormClosing += (s, e) => File.WriteAllBytes(StateFile, lookup.GetState());

            using (var provider = new CALMarketDataProvider("", ""))
            {
                lookup.MarketDataProvider = provider;
                lookup.LoadSymbols();
                Application.Run(form);
            }
        }
    }
}
