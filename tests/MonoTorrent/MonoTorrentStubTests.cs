using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using MonoTorrent.BEncoding;
using MonoTorrent.Client;
using MonoTorrent.Common;
using Xunit;

namespace UltraTorrent.Tests.MonoTorrentStub
{
    /// <summary>
    /// The MonoTorrent stand-in as UltraTorrent calls it: creating and loading .torrent files,
    /// fast-resume, the engine registry, the state machine and moving data.
    /// </summary>
    public class MonoTorrentStubTests : IDisposable
    {
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), "mt-stub-" + Guid.NewGuid().ToString("N"));
        private readonly string _Downloads;

        public MonoTorrentStubTests()
        {
            _Downloads = Path.Combine(_Folder, "downloads");
            Directory.CreateDirectory(Path.Combine(_Downloads, "Album", "sub"));
            File.WriteAllBytes(Path.Combine(_Downloads, "Album", "a.bin"), Bytes(70000, 1));
            File.WriteAllBytes(Path.Combine(_Downloads, "Album", "sub", "b.bin"), Bytes(5000, 2));
        }

        public void Dispose()
        {
            Directory.Delete(_Folder, true);
        }

        private static byte[] Bytes(int length, int seed)
        {
            byte[] data = new byte[length];
            new Random(seed).NextBytes(data);
            return data;
        }

        /// <summary>Creates Album.torrent from the Album folder the way FormCreateTorrent does.</summary>
        private string CreateTorrent()
        {
            TorrentCreator creator = new TorrentCreator();
            creator.Comment = "two files";
            creator.CreatedBy = "me (" + VersionInfo.ClientVersion + ")";
            creator.Path = Path.Combine(_Downloads, "Album");
            creator.PieceLength = creator.RecommendedPieceSize();
            creator.Announces.Add(new List<string> { "http://127.0.0.1:1/announce" });
            string target = Path.Combine(_Folder, "Album.torrent");
            creator.Create(target);
            return target;
        }

        private TorrentManager NewManager(string torrentPath, FastResume fastResume)
        {
            Torrent torrent;
            Assert.True(Torrent.TryLoad(torrentPath, out torrent));
            return new TorrentManager(torrent, _Downloads, new TorrentSettings(), fastResume);
        }

        /// <summary>Starts or stops the manager and returns the states its events report, in order.</summary>
        private static TorrentState[] Run(TorrentManager manager, Action action, int events)
        {
            List<TorrentState> states = new List<TorrentState>();
            EventHandler<TorrentStateChangedEventArgs> handler = delegate (object o, TorrentStateChangedEventArgs e)
            {
                lock (states) { states.Add(e.NewState); }
            };
            manager.TorrentStateChanged += handler;
            action();
            for (int i = 0; i < 500 && states.Count < events; i++) Thread.Sleep(20);
            Thread.Sleep(100);
            manager.TorrentStateChanged -= handler;
            return states.ToArray();
        }

        [Fact]
        public void CreatedTorrentLoadsBackWithItsFilesAndStableHash()
        {
            string path = CreateTorrent();
            Torrent first, second;
            Assert.True(Torrent.TryLoad(path, out first));
            Torrent.TryLoad(path, out second);

            Assert.Equal("Album", first.Name);
            Assert.Equal(new[] { "a.bin", Path.Combine("sub", "b.bin") }, Array.ConvertAll(first.Files, f => f.Path));
            Assert.Equal(new long[] { 70000, 5000 }, Array.ConvertAll(first.Files, f => f.Length));
            Assert.Equal(75000, first.Size);
            Assert.Equal((75000 + first.PieceLength - 1) / first.PieceLength, first.PieceCount);
            Assert.Equal("two files", first.Comment);
            Assert.Equal("http://127.0.0.1:1/announce", first.AnnounceUrls[0][0]);
            Assert.Equal(first.InfoHash, second.InfoHash);
            Assert.Equal(40, first.InfoHash.ToString().Length);
        }

        [Fact]
        public void BEncodingIsStandardAndRoundTrips()
        {
            BEncodedList list = new BEncodedList();
            list.Add(new BEncodedString("x"));
            list.Add(new BEncodedNumber(-3));
            BEncodedDictionary dictionary = new BEncodedDictionary();
            dictionary.Add("b", list);
            dictionary.Add("a", new BEncodedDictionary());
            byte[] encoded = dictionary.Encode();

            Assert.Equal("d1:ade1:bl1:xi-3eee", Encoding.ASCII.GetString(encoded));
            Assert.Equal(encoded, BEncodedDictionary.Decode<BEncodedDictionary>(encoded).Encode());
        }

        [Theory]
        [InlineData("")]
        [InlineData("d1:ai1e")]
        [InlineData("d1:ai1x2ee")]
        [InlineData("d1:a5:abee")]
        [InlineData("dee")]
        [InlineData("i1e")]
        public void CorruptBEncodingThrows(string data)
        {
            Assert.ThrowsAny<Exception>(() => BEncodedDictionary.Decode<BEncodedDictionary>(Encoding.ASCII.GetBytes(data)));
        }

        [Fact]
        public void StartOnCompleteDataSeedsAndStopStops()
        {
            TorrentManager manager = NewManager(CreateTorrent(), null);
            Assert.Equal(Path.Combine(_Downloads, "Album"), manager.SavePath);
            Assert.Equal("Album", manager.ToString());

            Assert.Equal(new[] { TorrentState.Hashing, TorrentState.Seeding }, Run(manager, manager.Start, 2));
            Assert.Equal(100, manager.Progress);
            manager.Start();
            Assert.Equal(new[] { TorrentState.Stopping, TorrentState.Stopped }, Run(manager, manager.Stop, 2));
            Assert.Empty(Run(manager, manager.Stop, 0));
        }

        [Fact]
        public void StartOnMissingDataDownloads()
        {
            string path = CreateTorrent();
            File.Delete(Path.Combine(_Downloads, "Album", "sub", "b.bin"));
            TorrentManager manager = NewManager(path, null);

            Assert.Equal(new[] { TorrentState.Hashing, TorrentState.Downloading }, Run(manager, manager.Start, 2));
            // The piece spanning the end of a.bin and the missing b.bin fails too.
            Assert.Equal(70000 / manager.Torrent.PieceLength * manager.Torrent.PieceLength, manager.Torrent.Files[0].BytesDownloaded);
            Assert.Equal(0, manager.Torrent.Files[1].BytesDownloaded);
        }

        [Fact]
        public void FastResumeSavedByInfoHashSkipsHashing()
        {
            string path = CreateTorrent();
            TorrentManager manager = NewManager(path, null);
            Run(manager, manager.Start, 2);
            BEncodedDictionary saved = new BEncodedDictionary();
            saved.Add(manager.Torrent.InfoHash, manager.SaveFastResume().Encode());

            BEncodedDictionary loaded = BEncodedDictionary.Decode<BEncodedDictionary>(saved.Encode());
            TorrentManager resumed = NewManager(path, null);
            Assert.True(loaded.ContainsKey(resumed.Torrent.InfoHash));
            resumed = NewManager(path, new FastResume((BEncodedDictionary)loaded[resumed.Torrent.InfoHash]));
            Assert.Equal(new[] { TorrentState.Seeding }, Run(resumed, resumed.Start, 1));
        }

        [Fact]
        public void EngineFindsTorrentsByInfoHashAndUnregisters()
        {
            string path = CreateTorrent();
            ClientEngine engine = new ClientEngine(new EngineSettings());
            TorrentManager manager = NewManager(path, null);
            TorrentManager unregistered = null;
            engine.TorrentUnregistered += delegate (object o, TorrentEventArgs e) { unregistered = e.TorrentManager; };

            engine.Register(manager);
            Assert.True(engine.Contains(NewManager(path, null)));
            engine.Unregister(manager);

            Assert.Same(manager, unregistered);
            Assert.Empty(engine.Torrents);
            Assert.False(engine.Contains(manager));
        }

        [Fact]
        public void MoveFilesMovesTheDataAndTheSavePath()
        {
            TorrentManager manager = NewManager(CreateTorrent(), null);
            string target = Path.Combine(_Folder, "done", "Album");

            manager.FileManager.MoveFiles(target, true);

            Assert.Equal(target, manager.SavePath);
            Assert.Equal(5000, new FileInfo(Path.Combine(target, "sub", "b.bin")).Length);
            Assert.False(File.Exists(Path.Combine(_Downloads, "Album", "a.bin")));
            Assert.True(File.Exists(Path.Combine(target, "a.bin")));
        }
    }
}
