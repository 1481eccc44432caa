using System;
using System.IO;
using TalbeRa.Torrent.Search.Providers;
using System.Collections.Generic;
using TalbeRa.Formatting;

namespace TalbeRa.Torrent
{
    /// <summary>
    /// Informazioni generali sul torrent.
    /// </summary>
    public class TorrentInfo
    {
        #region fields
        /// <summary>
        /// Source (provider).
        /// </summary>
        private TorrentSearchProvider _Source = null;
        /// <summary>
        /// Link di download.
        /// </summary>
        private string _Link = null;
        /// <summary>
        /// Data.
        /// </summary>
        private string _Date = null;
        /// <summary>
        /// Categoria.
        /// </summary>
        private string _Category = null;
        /// <summary>
        /// Descrizione.
        /// </summary>
        private string _Description = null;
        /// <summary>
        /// Dimensione.
        /// </summary>
        private long _Size = 0;
        /// <summary>
        /// Numero di seeds.
        /// </summary>
        private int _Seeds = 0;
        /// <summary>
        /// Numero di leechers.
        /// </summary>
        private int _Leechers = 0;
        /// <summary>
        /// Numero di commenti.
        /// </summary>
        private int _NumComments = 0;
        /// <summary>
        /// Livello di salute del torrent.
        /// </summary>
        private int _Health = 0;
        /// <summary>
        /// Numero di files inclusi nel torrent.
        /// </summary>
        private int _NumFiles = 0;
        /// <summary>
        /// Indica se il link è diretto.
        /// </summary>
        private bool _DirectLink = false;
        /// <summary>
        /// Lista di commenti.
        /// </summary>
        private IList<string> _Comments = null;
        #endregion

        #region constructor
        /// <summary>
        /// Costruttore.
        /// </summary>
        public TorrentInfo()
        {
            // Constructor defaults: -1 marks unknown seeds, leechers, size, health and file count.
            // Empty strings make IsWellFormed false until a provider fills the fields in.
            this.Source = null;
            this.Category = "";
            this.Comments = null;
            this.Date = "";
            this.Description = "";
            this.Health = -1;
            this.Leechers = -1;
            this.Link = "";
            this.NumComments = 0;
            this.NumFiles = -1;
            this.Seeds = -1;
            this.Size = -1;
            this._DirectLink = true;
        }
        #endregion

        #region methods
        #endregion

        #region properties
        /// <summary>
        /// Provider sorgente.
        /// </summary>
        public TorrentSearchProvider Source
        {
            get
            {
                return this._Source;
            }
            set
            {
                this._Source = value;
            }
        }

        /// <summary>
        /// Nome del provider sorgente.
        /// </summary>
        public string SourceName
        {
            get
            {
                // Throws NullReferenceException when Source has not been set, which is the case
                // right after construction.
                return this._Source.Name;
            }
        }

        /// <summary>
        /// Link di download.
        /// </summary>
        public string Link
        {
            get
            {
                return this._Link;
            }
            set
            {
                // The string setters turn null into "", so the getters never return null and
                // IsNullOrEmpty only has to catch "".
                this._Link = value != null ? value : "";
            }
        }

        /// <summary>
        /// Data.
        /// </summary>
        public string Date
        {
            get
            {
                return this._Date;
            }
            set
            {
                this._Date = value != null ? value : "";
            }
        }

        /// <summary>
        /// Categoria.
        /// </summary>
        public string Category
        {
            get
            {
                return this._Category;
            }
            set
            {
                this._Category = value != null ? value : "";
            }
        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        public string Description
        {
            get
            {
                string desc = this._Description;
                
                // Each character that is invalid in a file name is replaced with a space on every
                // read. The stored value stays unchanged, so the text can be used directly as a
                // file name.
                foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars())
                {
                    desc = desc.Replace(invalidFileNameChar, ' ');
                }

                return desc;
            }
            set
            {
                this._Description = value != null ? value : "";
            }
        }

        /// <summary>
        /// Dimensione nel formato byte.
        /// </summary>
        public long Size
        {
            get
            {
                return this._Size;
            }
            set
            {
                this._Size = value;
            }
        }

        public string SizeFormatted
        {
            get
            {
                // The custom "fs" format turns the byte count into a readable size. The default
                // size of -1 is still passed to the formatter as it is.
                return String.Format(new SizeFormatProvider(), "{0:fs}", this.Size);
                //~Example: 12898426 = 12.29 MB
            }
        }

        /// <summary>
        /// Numero richieste al fetch del torrent dal Torrent Tracker.
        /// </summary>
        public int Seeds
        {
            get
            {
                return this._Seeds;
            }
            set
            {
                this._Seeds = value;
            }
        }

        /// <summary>
        /// Numero richieste al fetch del metafile torrent e stato attuale del download.
        /// </summary>
        public int Leechers
        {
            get
            {
                return this._Leechers;
            }
            set
            {
                this._Leechers = value;
            }
        }

        /// <summary>
        /// Numero di commenti e voti ottenuti.
        /// </summary>
        public int NumComments
        {
            get
            {
                return this._NumComments;
            }
            set
            {
                this._NumComments = value;
            }
        }
        
        /// <summary>
        /// Livello di salute.
        /// </summary>
        public int Health
        {
            get
            {
                return this._Health;
            }
            set
            {
                this._Health = value;
            }
        }

        /// <summary>
        /// Numero di files contenuti nel torrent.
        /// </summary>
        public int NumFiles
        {
            get
            {
                return this._NumFiles;
            }
            set
            {
                this._NumFiles = value;
            }
        }

        /// <summary>
        /// Numero di files contenuti nel torrent formattato.
        /// </summary>
        public string NumFilesFormatted
        {
            get
            {
                // Providers set -1 when the file count is unknown, and it is shown as "N/A".
                if (this.NumFiles < 0)
                {
                    return "N/A";
                }
                return this.NumFiles.ToString();
            }
        }

        /// <summary>
        /// Indica se la struttura è stata completamente popolata.
        /// </summary>
        public bool IsWellFormed
        {
            get
            {
                // Size, seeds and leechers are not checked, so a well-formed entry may still carry
                // -1 or 0 for them.
                return this.Source != null &&
                       !String.IsNullOrEmpty(this.Link) &&
                       !String.IsNullOrEmpty(this.Date) &&
                       !String.IsNullOrEmpty(this.Category) &&
                       !String.IsNullOrEmpty(this.Description);
            }
        }

        /// <summary>
        /// Indica se il link è diretto oppure se richiede il passaggio ad una pagina intermedia prima di arrivare al link effettivo di download. Pertanto necessita alcuni "workarounds" per il recupero del link effettivamente usabile per il download.
        /// </summary>
        public bool DirectLink
        {
            get
            {
                return this._DirectLink;
            }
            set
            {
                this._DirectLink = value;
            }
        }

        /// <summary>
        /// Lista di commenti.
        /// </summary>
        public IList<string> Comments
        {
            get
            {
                // Created on first read, so the getter never returns null even after Comments is
                // set to null.
                if (this._Comments == null)
                {
                    this._Comments = new List<string>();
                }
                return this._Comments;
            }
            set
            {
                this._Comments = value;
            }
        } 
        #endregion
    }
}
