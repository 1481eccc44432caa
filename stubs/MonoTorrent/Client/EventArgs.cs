// Stands in for MonoTorrent: the engine's event arguments (MonoTorrent.Client), written from UltraTorrent's calls.
using System;
using MonoTorrent.Common;

namespace MonoTorrent.Client
{
    public class TorrentEventArgs : EventArgs
    {
        private readonly TorrentManager _TorrentManager;

        public TorrentEventArgs(TorrentManager manager)
        {
            _TorrentManager = manager;
        }

        public TorrentManager TorrentManager
        {
            get { return _TorrentManager; }
        }
    }

    public class TorrentStateChangedEventArgs : TorrentEventArgs
    {
        private readonly TorrentState _OldState;
        private readonly TorrentState _NewState;

        public TorrentStateChangedEventArgs(TorrentManager manager, TorrentState oldState, TorrentState newState)
            : base(manager)
        {
            _OldState = oldState;
            _NewState = newState;
        }

        public TorrentState OldState
        {
            get { return _OldState; }
        }

        public TorrentState NewState
        {
            get { return _NewState; }
        }
    }

    public class CriticalExceptionEventArgs : EventArgs
    {
        private readonly Exception _Exception;

        public CriticalExceptionEventArgs(Exception exception)
        {
            _Exception = exception;
        }

        public Exception Exception
        {
            get { return _Exception; }
        }
    }
}
