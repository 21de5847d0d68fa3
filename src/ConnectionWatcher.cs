using System;
using System.Windows.Forms;
using TradeStation.MarketData.Interop;

namespace SymbolLookup
{
    /// <summary>
    /// Checks the provider's connection about once a second on a Windows Forms timer, so that
    /// the callback runs on the UI thread, and calls it each time the provider turns from not
    /// connected to connected.
    /// </summary>
    public class ConnectionWatcher : IDisposable
    {
        readonly CALMarketDataProvider _mdp;
        readonly Action _onReconnected;
        readonly Timer _timer = new Timer { Interval = 1000 };
        bool _connected;

        public ConnectionWatcher(CALMarketDataProvider mdp, Action onReconnected)
        {
            _mdp = mdp;
            _onReconnected = onReconnected;
            _connected = mdp.IsConnected;
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            bool wasConnected = _connected;
            _connected = _mdp.IsConnected;
            if (_connected && !wasConnected)
            {
                _onReconnected();
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
