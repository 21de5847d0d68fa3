/*
 * Drives a loaded SymbolLookupControl with real keystrokes and clicks, and checks what the
 * drop-down lists and which NewSymbol events fire. It covers picking with Enter, free text,
 * ambiguous symbols, the category menu, and the recent-symbol list, including how that list moves
 * to another control through GetState and SetState. Each test gets a fresh form from Ui.Run and
 * calls Ui.Fired before typing, so every pick made afterwards is recorded.
 */
using AnalyzerInterface;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SymbolLookup.Tests
{
    public class LookupTests
    {
        /// <summary>
        /// The editor's drop-down button (0) or funnel button (1).
        /// </summary>
        static Button EditorButton(SymbolLookupControl control, int index)
        {
            var editor = Ui.Editor(control);
            // Buttons are taken in the editor's Controls order, and ElementAt throws if the editor
            // has fewer than index + 1 of them.
            return Ui.Do(() => editor.Controls.OfType<Button>().ElementAt(index));
        }

        static void ChooseCategory(SymbolLookupControl control, string keys)
        {
            // The funnel button opens the category menu; keys such as "Down" move the highlight,
            // and the appended Return picks the highlighted item.
            Ui.Click(EditorButton(control, 1));
            Ui.Key(keys + " Return");
        }

        static string Described(SymbolLookupControl.NewSymbolEventArgs e)
        {
            // A missing description leaves nothing between the bars, as in "CLZ24||QuantityUnit".
            return e.Symbol + "|" + e.Description + "|" + e.Type;
        }

        [Fact]
        public void EnterPicksTheTypedSymbolAndPutsItFirst()
        {
            Ui.Run(form =>
            {
                var control = Ui.Loaded(form);
                var fired = Ui.Fired(control);
                // "msf" is a prefix of MSFT alone, so Return picks it with its description and
                // type.
                Ui.Type("msf");
                Ui.Key("Return");
                Assert.Equal(new[] { "MSFT|Microsoft Corp|QuantityUnit" }, fired.Select(Described));
                Ui.Type("i");
                // MSFT contains no "i", yet it is listed first, because the recent pick leads the
                // list.
                Assert.Equal("MSFT", Ui.Listed(control)[0].Symbol);
            });
        }

        [Fact]
        public void FreeTextGetsTheStoredSpellingAndAGuessedType()
        {
            Ui.Run(form =>
            {
                var control = Ui.Loaded(form);
                var fired = Ui.Fired(control);
                // Return on empty text fires nothing.
                Ui.Key("Return");
                Assert.Empty(fired);
                Ui.Type("clz24");
                // A control without futures doesn't list the future CLZ24, so the text matches no
                // row.
                Assert.Empty(Ui.Listed(control));
                Ui.Key("Return");
                // The lowercase text is fired in uppercase, with an empty description and
                // QuantityUnit as its type.
                Assert.Equal(new[] { "CLZ24||QuantityUnit" }, fired.Select(Described));
            });
        }

        [Fact]
        public void AnAmbiguousSymbolIsChosenInTwoSteps()
        {
            Ui.Run(form =>
            {
                var control = Ui.Loaded(form);
                var fired = Ui.Fired(control);
                Ui.Type("spx");
                Ui.Key("Return");
                Assert.Empty(fired);
                var listed = Ui.Listed(control);
                // There are two exact matches, so Return fires nothing and leaves both rows
                // listed.
                Assert.Equal(new[] { "SPX", "SPX" }, listed.Select(r => r.Symbol));
                Ui.Key("Down Return");
                // The expected value is built from the listed row's own description and type, so
                // the test holds whichever SPX row the list puts second.
                Assert.Equal(new[] { "SPX|" + listed[1].Description + "|" + (InstrumentType)listed[1].Type }, fired.Select(Described));
            });
        }

        [Fact]
        public void TheCategoryMenuSwitchesTheListedCategories()
        {
            Ui.Run(form =>
            {
                // futures: true gives the control the funnel button and the futures category.
                var control = Ui.Loaded(form, futures: true);
                Ui.Click(EditorButton(control, 0));
                // With no text typed, the drop-down lists 9 rows.
                Assert.Equal(9, Ui.Listed(control).Count);
                Ui.Key("Escape");
                Ui.Type("cl");
                // Escape closes the drop-down but keeps the text "cl".
                Ui.Key("Escape");
                ChooseCategory(control, "Down");
                Assert.Equal("cl", Ui.Do(() => control.Caption));
                ChooseCategory(control, "Down Down");
                // One Down kept the typed text; two Downs clear it, and that category then lists
                // the root CL before its two contracts.
                Assert.Equal("", Ui.Do(() => control.Caption));
                Ui.Type("c");
                Assert.Equal(new[] { "CL", "CLZ24", "CLF25" }, Ui.Listed(control).Select(r => r.Symbol));
                Ui.Key("Escape");
                ChooseCategory(control, "Down");
                Ui.Type("spx");
                // After one Down again, both SPX rows are listed.
                Assert.Equal(2, Ui.Listed(control).Count);
                Ui.Do(() => control.ControlSupportsFutures = false);
                // Turning futures off hides the funnel button.
                Assert.False(Ui.Do(() => EditorButton(control, 1).Visible));
            });
        }

        [Fact]
        public void StateCarriesRecentSymbolsAndCategoriesToAnotherControl()
        {
            Ui.Run(form =>
            {
                var first = Ui.Loaded(form, futures: true);
                Ui.Fired(first);
                Ui.Type("ibm");
                Ui.Key("Return");
                // The category is switched on the first control before its state is read, so the
                // state carries it.
                ChooseCategory(first, "Down Down");
                var second = Ui.Do(() =>
                {
                    // The state is applied before the control joins the form or loads its symbols.
                    var added = new SymbolLookupControl { Location = new System.Drawing.Point(10, 40), ControlSupportsFutures = true };
                    added.SetState(first.GetState());
                    form.Controls.Add(added);
                    added.LoadSymbols();
                    return added;
                });
                Ui.WaitFor(() => second.SymbolsLoaded);
                // Loaded gave the focus to the first control, so the second one is clicked to
                // receive the keystrokes.
                Ui.Click(Ui.Editor(second));
                Ui.Type("i");
                // IBM leads as the carried recent pick, and CL with its contracts shows that the
                // chosen category carried over too.
                Assert.Equal(new[] { "IBM", "CL", "CLZ24", "CLF25" }, Ui.Listed(second).Select(r => r.Symbol));
            });
        }

        [Fact]
        public void TheListPutsRecentThenExactThenPrefixMatchesFirst()
        {
            Ui.Run(form =>
            {
                var control = Ui.Loaded(form);
                Ui.Fired(control);
                Ui.Type("tibx");
                Ui.Key("Return");
                Ui.Type("ib");
                // TIBX, the recent pick, contains "ib" only in its middle; then comes the exact
                // match IB, then IBKR and IBM, which start with it, and last LIB, which contains
                // it.
                Assert.Equal(new[] { "TIBX", "IB", "IBKR", "IBM", "LIB" }, Ui.Listed(control).Select(r => r.Symbol));
            });
        }

        [Fact]
        public void TheRecentListIsRenumberedAndKeptToItsLength()
        {
            Ui.Run(form =>
            {
                var control = Ui.Loaded(form);
                Ui.Fired(control);
                // The limit is set before any pick, so the recent list never holds more than two
                // symbols.
                Ui.Do(() => control.MaxMruSymbols = 2);
                // Takes the symbols with an MruIndex other than -1, lowest index first, so the
                // newest pick comes first.
                string Recent() => string.Join(" ", Ui.Table(control).Where(r => r.MruIndex != -1).OrderBy(r => r.MruIndex).Select(r => r.Symbol));
                foreach (var symbol in new[] { "aapl", "msft", "ibm" })
                {
                    Ui.Type(symbol);
                    Ui.Key("Return");
                }
                // Three picks go into room for two, so AAPL, the oldest, is dropped.
                Assert.Equal("IBM MSFT", Recent());
                Ui.Type("msft");
                Ui.Key("Return");
                // Picking MSFT again moves it to the front instead of adding it twice, and IBM
                // moves back to second place.
                Assert.Equal("MSFT IBM", Recent());
                Ui.Do(() => control.TrimMruList(1));
                // Trimming to 1 keeps only the newest pick.
                Assert.Equal("MSFT", Recent());
            });
        }
    }
}
