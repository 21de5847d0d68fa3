/*
 * Gives each test a fresh form on one shared UI thread, and the means to drive that form from the
 * test thread. Run points the market data provider at a new temporary symbols file through the
 * environment variable and fills it unless the test asks to start disconnected. Every read or
 * change of a control goes through Do, which marshals it onto the UI thread. Input goes through
 * xdotool, and WaitFor polls state on the UI thread until a condition holds.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SymbolLookup.Tests
{
    /// <summary>
    /// Shows each test's form on one UI thread that runs a Windows Forms message loop, as a host
    /// does, with the market data stand-in's file of symbols. The test drives the form as a
    /// person would, from its own thread: xdotool types into it and clicks it. An exception that
    /// escapes the UI thread's message loop fails the test.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Each line has six fields; the two SPX rows share a symbol across categories, VOD is the
        /// only non-US row, and the futures name their roots.
        /// </summary>
        public const string Symbols =
            "AAPL|Apple Inc|NASDAQ|Stock||US\n" +
            "IB|Interactive Brokers|NASDAQ|Stock||US\n" +
            "IBKR|IBKR Holdings|NASDAQ|Stock||US\n" +
            "IBM|International Business Machines|NYSE|Stock||US\n" +
            "LIB|Liberty Media|NASDAQ|Stock||US\n" +
            "TIBX|Tibco Software|NASDAQ|Stock||US\n" +
            "MSFT|Microsoft Corp|NASDAQ|Stock||US\n" +
            "SPX|SPDR S&P 500 Tracker|NYSE|Stock||US\n" +
            "SPX|S&P 500 Index|CBOE|Index||US\n" +
            "VOD|Vodafone Group|LSE|Stock||GB\n" +
            "CLZ24|Crude Oil Dec 24|NYMEX|Future|CL|US\n" +
            "CLF25|Crude Oil Jan 25|NYMEX|Future|CL|US\n" +
            "6EZ24|Euro FX Dec 24|CME|ForexFuture|6E|US\n" +
            "EUR/USD|Euro / US Dollar|FX|Forex||\n";

        /// <summary>
        /// A control whose handle was created on the UI thread, so its Invoke runs delegates there;
        /// it is null until the first Run and then kept for every later test.
        /// </summary>
        static Control _uiThread;
        /// <summary>
        /// Set by the loop's catch block and cleared at the start of each Run.
        /// </summary>
        static Exception _thrown;
        static int _forms;
        /// <summary>
        /// A new title per form lets xdotool find this test's window and no other.
        /// </summary>
        static string _title;

        /// <summary>
        /// The symbols file, which the test writes when the service is to be reachable.
        /// </summary>
        public static string SymbolsFile { get; private set; }

        public static void Run(Action<Form> test, bool connected = true)
        {
            // A new GUID path per test keeps a file or pipe left from an earlier test out of the
            // way.
            SymbolsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            // The provider reads the variable on every access, so setting it here takes effect for
            // every control this test creates.
            Environment.SetEnvironmentVariable("MARKETDATA_SYMBOLS_FILE", SymbolsFile);
            if (connected)
            {
                File.WriteAllText(SymbolsFile, Symbols);
            }
            // The thread is started once and reused, because the message loop never ends on its
            // own.
            if (_uiThread == null)
            {
                var ready = new ManualResetEventSlim();
                var thread = new Thread(() =>
                {
                    _uiThread = new Control();
                    // The handle must exist before ready.Set, because Invoke needs it.
                    _uiThread.CreateControl();
                    ready.Set();
                    // If an exception escapes, the loop is restarted so that later calls to Do
                    // still find a running message loop.
                    while (true)
                    {
                        try
                        {
                            Application.Run();
                        }
                        catch (Exception e)
                        {
                            _thrown = e;
                        }
                    }
                }) { IsBackground = true };
                // Windows Forms controls need a single-threaded apartment.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
            }
            _thrown = null;
            // The pre-increment makes the first title SymbolLookupTest1.
            _title = "SymbolLookupTest" + ++_forms;
            // With Manual start position, the form keeps its Location instead of being placed by
            // Windows.
            var form = Do(() => new Form { Text = _title, ClientSize = new Size(520, 400), StartPosition = FormStartPosition.Manual });
            try
            {
                test(form);
                // This check comes after the test body, so an exception on the UI thread fails the
                // test even if every assertion passed.
                Assert.Null(_thrown);
            }
            finally
            {
                // The form belongs to the UI thread, so it is disposed there, and finally runs
                // this cleanup even after a failed assertion.
                Do(form.Dispose);
                File.Delete(SymbolsFile);
            }
        }

        public static void Do(Action action)
        {
            // Invoke blocks until the action has run and rethrows its exception on the calling
            // thread.
            _uiThread.Invoke(action);
        }

        public static T Do<T>(Func<T> function)
        {
            return (T)_uiThread.Invoke(function);
        }

        /// <summary>
        /// Adds a control to the form, shows it, gives it the focus and loads its symbols.
        /// </summary>
        public static SymbolLookupControl Loaded(Form form, bool futures = false)
        {
            var control = Do(() =>
            {
                var added = new SymbolLookupControl { Location = new Point(10, 10), ControlSupportsFutures = futures, UserId = "user", Password = "secret" };
                form.Controls.Add(added);
                form.Show();
                form.ActiveControl = added;
                added.LoadSymbols();
                return added;
            });
            // The ^ and $ anchors keep SymbolLookupTest1 from matching SymbolLookupTest12, and
            // --sync waits until the window has the focus so keystrokes reach it.
            XDoTool("search --name ^" + _title + "$ windowfocus --sync");
            WaitFor(() => control.SymbolsLoaded);
            return control;
        }

        public static List<SymbolLookupControl.NewSymbolEventArgs> Fired(SymbolLookupControl control)
        {
            var fired = new List<SymbolLookupControl.NewSymbolEventArgs>();
            // The handler runs on the UI thread and the list is read from the test thread after
            // each input step.
            Do(() => control.NewSymbol += (s, e) => fired.Add(e));
            return fired;
        }

        public static GridLookUpEdit Editor(SymbolLookupControl control)
        {
            // Single throws unless the control holds exactly one editor.
            return Do(() => control.Controls.OfType<GridLookUpEdit>().Single());
        }

        /// <summary>
        /// The rows the drop-down lists, in its order.
        /// </summary>
        public static List<DataSet1.SymbolsRow> Listed(SymbolLookupControl control)
        {
            var view = Editor(control).Properties.View;
            return Do(() => Enumerable.Range(0, view.RowCount).Select(i => (DataSet1.SymbolsRow)view.GetDataRow(i)).ToList());
        }

        /// <summary>
        /// All the rows the control loaded, listed or not.
        /// </summary>
        public static List<DataSet1.SymbolsRow> Table(SymbolLookupControl control)
        {
            // The DataView's table holds every row, whatever the view filters out.
            var source = (DataView)Editor(control).Properties.DataSource;
            return Do(() => ((DataSet1.SymbolsDataTable)source.Table).ToList());
        }

        public static void WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!Do(condition))
            {
                // Polls every 20 ms for up to 10 seconds.
                Assert.True(clock.ElapsedMilliseconds < 10000, "timed out");
                Thread.Sleep(20);
            }
        }

        public static void Type(string text)
        {
            // Keys are typed with 40 ms between them, so the control can react to each one.
            XDoTool("type --delay 40 '" + text + "'");
        }

        public static void Key(string keys)
        {
            XDoTool("key --delay 40 " + keys);
        }

        public static void Click(Control control)
        {
            // The center is turned into screen coordinates on the UI thread, because xdotool moves
            // the pointer in screen coordinates.
            var center = Do(() => control.PointToScreen(new Point(control.Width / 2, control.Height / 2)));
            XDoTool(string.Format("mousemove {0} {1} click 1", center.X, center.Y));
        }

        static void XDoTool(string command)
        {
            Process.Start(new ProcessStartInfo("xdotool", command) { UseShellExecute = false }).WaitForExit();
            // Waits for xdotool to finish, then sleeps 300 ms so the UI thread can handle the
            // events before the test reads any state.
            Thread.Sleep(300);
        }
    }
}
