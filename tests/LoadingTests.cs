/*
 * Checks how a SymbolLookupControl loads symbols from the provider's text file. It checks the rows
 * and instrument types that a load with credentials produces, and the error shown while the
 * service can't be reached. It also checks that the control recovers once the file appears, that
 * rows are copied into a bound control, and how categories map to types. Each UI test runs inside
 * Ui.Run and reads control state through Ui.Do, on the thread that owns the form.
 */
using AnalyzerInterface;
using DevExpress.XtraEditors.DXErrorProvider;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TradeStation.MarketData.Common;
using TradeStation.MarketData.Interop;
using Xunit;

namespace SymbolLookup.Tests
{
    public class LoadingTests
    {
        /// <summary>
        /// Reads the text that the control's private error provider holds for its editor; an empty
        /// string means no error is shown.
        /// </summary>
        static string Error(SymbolLookupControl control)
        {
            // The field is found by name through reflection, so if it is renamed, GetValue fails
            // with a null reference.
            var errors = (DXErrorProvider)typeof(SymbolLookupControl).GetField("dxErrorProvider1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
            var editor = Ui.Editor(control);
            return Ui.Do(() => errors.GetError(editor));
        }

        [Fact]
        public void LoadingWithCredentialsFillsTheListWithUsEquitiesRootsAndForex()
        {
            Ui.Run(form =>
            {
                // Groups every loaded row, listed or not, by instrument type as "symbol
                // description" text; a type with no rows gives an empty sequence.
                var rows = Ui.Table(Ui.Loaded(form)).ToLookup(r => (InstrumentType)r.Type, r => r.Symbol + " " + r.Description);
                // The file has nine stock rows and one of them is from GB, which leaves 8 US
                // stocks; of the two SPX rows, one is a stock and one is an index.
                Assert.Equal(8, rows[InstrumentType.QuantityUnit].Count());
                Assert.DoesNotContain("VOD Vodafone Group", rows[InstrumentType.QuantityUnit]);
                Assert.Equal(new[] { "SPX S&P 500 Index" }, rows[InstrumentType.GlobalIndexUnit]);
                // The two futures keep the file's order, and their shared root CL becomes a
                // separate row with a type of its own.
                Assert.Equal(new[] { "CLZ24 Crude Oil Dec 24", "CLF25 Crude Oil Jan 25" }, rows[InstrumentType.FutureUnit]);
                Assert.Equal(new[] { "CL Crude Oil " }, rows[InstrumentType.ForexFutureRoot]);
                Assert.Equal(new[] { "6EZ24 Euro FX Dec 24" }, rows[InstrumentType.ForexFutureUnit]);
                // Adding up the groups gives 8 + 1 + 2 + 1 + 1 + 1 = 14 rows, the count the
                // bound-control test expects.
                Assert.Equal(new[] { "EUR/USD Euro / US Dollar" }, rows[InstrumentType.Currency]);
            });
        }

        [Fact]
        public void AFailedLoadShowsTheErrorUntilTheServiceComesBack()
        {
            Ui.Run(form =>
            {
                // With connected: false there is no symbols file yet, so the provider is not
                // connected. Both controls share this provider, and it is disposed when the test
                // ends.
                using (var provider = new CALMarketDataProvider("user", "secret"))
                {
                    var control = Ui.Do(() =>
                    {
                        var added = new SymbolLookupControl { MarketDataProvider = provider };
                        form.Controls.Add(added);
                        form.Show();
                        added.LoadSymbols();
                        return added;
                    });
                    // The error may only appear after LoadSymbols returns, so the test waits for
                    // it.
                    Ui.WaitFor(() => Error(control) != "");
                    // This prefix is followed by the provider's InvalidOperationException message.
                    Assert.StartsWith("Can't load new symbols: Not connected", Error(control));
                    Assert.False(control.SymbolsLoaded);

                    // The test only writes the file and does not call LoadSymbols again, so the
                    // control has to pick up the service by itself and clear the error.
                    File.WriteAllText(Ui.SymbolsFile, Ui.Symbols);
                    Ui.WaitFor(() => control.SymbolsLoaded && Error(control) == "");

                    // The service comes back while the host's first load still runs: a named pipe
                    // holds the load until the watcher has seen the reconnect. Then the symbols are
                    // written into it, and a plain file takes its place for the other lookups.
                    var slow = Ui.Do(() =>
                    {
                        // mkfifo fails on a path that already exists, so the plain file is deleted
                        // first.
                        File.Delete(Ui.SymbolsFile);
                        var added = new SymbolLookupControl { MarketDataProvider = provider };
                        form.Controls.Add(added);
                        // With a named pipe at the path, File.Exists is true and the provider
                        // counts as connected, but ReadAllLines blocks until a writer opens the
                        // pipe. WaitForExit makes sure the pipe exists before the load starts.
                        Process.Start("mkfifo", Ui.SymbolsFile).WaitForExit();
                        added.LoadSymbols();
                        return added;
                    });
                    Thread.Sleep(1500);
                    File.WriteAllText(Ui.SymbolsFile + ".new", Ui.Symbols);
                    // Inside sh, $0 is the symbols path. Opening fd 3 for writing releases the
                    // blocked reader, cat sends the prepared symbols through the pipe, and mv
                    // renames the .new file over the pipe.
                    Process.Start("sh", "-c \"exec 3>$0; cat $0.new >&3; mv $0.new $0\" " + Ui.SymbolsFile).WaitForExit();
                    Ui.WaitFor(() => slow.SymbolsLoaded);
                }
            }, connected: false);
        }

        [Fact]
        public void ABoundControlReceivesTheSameRows()
        {
            Ui.Run(form =>
            {
                // This control never joins the form and has no credentials; it only receives rows.
                var other = Ui.Do(() => new SymbolLookupControl());
                var control = Ui.Do(() =>
                {
                    var added = new SymbolLookupControl { UserId = "user", Password = "secret" };
                    // The binding is made before LoadSymbols, so the loaded rows reach the other
                    // control through it.
                    added.BindData(other);
                    form.Controls.Add(added);
                    form.Show();
                    added.LoadSymbols();
                    return added;
                });
                Ui.WaitFor(() => control.SymbolsLoaded);
                // The 14 file lines lose the GB stock and gain the CL root row, which leaves 14
                // rows.
                Assert.Equal(14, Ui.Table(other).Count());
                // Symbol and type are compared in order, so both tables must hold the same rows in
                // the same sequence.
                Assert.Equal(Ui.Table(control).Select(r => r.Symbol + r.Type), Ui.Table(other).Select(r => r.Symbol + r.Type));
            });
        }

        [Fact]
        public void MarketDataCategoriesMapToInstrumentTypes()
        {
            // (SymbolCategory)99 lies outside the enum and exercises the fallback.
            var types = new[] { SymbolCategory.Forex, SymbolCategory.ForexFuture, SymbolCategory.Stock, SymbolCategory.Equity, SymbolCategory.Future, SymbolCategory.Index, SymbolCategory.Option, (SymbolCategory)99 }
                .Select(SymbolLookupControl.FromCALCategory);
            // The names pair with the inputs by position; Stock and Equity map to different types,
            // and the undefined value maps to InstrTypeInvalid.
            Assert.Equal("Currency ForexFutureUnit QuantityUnit EquityUnit FutureUnit GlobalIndexUnit OptionSpecific InstrTypeInvalid", string.Join(" ", types));
        }
    }
}
