// Stand-in for the market data service and its client library, which can't be had here. The
// service's symbol list is a text file named by the environment variable MARKETDATA_SYMBOLS_FILE,
// one symbol a line: Symbol|Description|Exchange|Category|Root|Country. The service counts as
// connected while that file exists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TradeStation.MarketData.Common;

namespace TradeStation.MarketData.Common
{
    public enum SymbolCategory { Equity, Stock, Index, Future, Option, Forex, ForexFuture }

    public enum LookupFilter { None, US }
}

namespace TradeStation.MarketData.Interop
{
    public class SymbolInfo
    {
        public string Symbol { get; internal set; }
        public string Description { get; internal set; }
        public string Exchange { get; internal set; }
        public SymbolCategory Category { get; internal set; }
        public string Root { get; internal set; }
    }

    public class CALMarketDataProvider : IDisposable
    {
        static readonly SymbolCategory[] EquityCategories =
        {
            SymbolCategory.Stock, SymbolCategory.Index, SymbolCategory.Future, SymbolCategory.Option, SymbolCategory.Equity
        };

        bool _disposed;

        /// <summary>
        /// The credentials are not checked.
        /// </summary>
        public CALMarketDataProvider(string userId, string password)
        {
        }

        static string SymbolsFile => Environment.GetEnvironmentVariable("MARKETDATA_SYMBOLS_FILE") ?? "";

        public bool IsConnected => !_disposed && File.Exists(SymbolsFile);

        /// <summary>
        /// The symbols of a category: an Equity lookup returns the stocks, indexes, futures,
        /// options and equities. LookupFilter.US keeps the US symbols; non-empty letters keep the
        /// symbols that start with one of them.
        /// </summary>
        public List<SymbolInfo> LookupSymbols(SymbolCategory category, char[] letters, LookupFilter filter)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(CALMarketDataProvider), "The market data provider is disposed.");
            }
            if (!IsConnected)
            {
                throw new InvalidOperationException("Not connected to the market data service.");
            }
            var symbols = new List<SymbolInfo>();
            foreach (var line in File.ReadAllLines(SymbolsFile).Where(l => l.Trim().Length > 0))
            {
                var f = line.Split('|');
                var symbol = new SymbolInfo
                {
                    Symbol = f[0], Description = f[1], Exchange = f[2],
                    Category = (SymbolCategory)Enum.Parse(typeof(SymbolCategory), f[3]), Root = f[4]
                };
                bool inCategory = symbol.Category == category || category == SymbolCategory.Equity && EquityCategories.Contains(symbol.Category);
                if (inCategory && (filter != LookupFilter.US || f[5] == "US") && (letters.Length == 0 || letters.Contains(symbol.Symbol[0])))
                {
                    symbols.Add(symbol);
                }
            }
            return symbols;
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
