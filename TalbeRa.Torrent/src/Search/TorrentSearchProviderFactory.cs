using System;
using System.Collections.Generic;
using TalbeRa.Torrent.Search.Providers;
using System.Collections;

namespace TalbeRa.Torrent.Search
{
    /// <summary>
    /// Factory per la creazione di un provider di ricerca.
    /// </summary>
    public static class TorrentSearchProviderFactory
    {
        /// <summary>
        /// Proprietà read-only. Recupera una lista di provider disponibili.
        /// </summary>
        /// <returns>Lista di stringhe rappresentanti i provider disponibili.</returns>
        public static IList<string> AvailableProviders
        {
            // Builds a new list on every read, so callers may change it freely. Each name must
            // match a class named "<name>TorrentSearchProvider" in this assembly, with the same
            // case, or creation fails.
            get
            {
                IList<string> lstProviders = new List<string>();

                lstProviders.Add("Bitsnoop");
                lstProviders.Add("Btjunkie");
                lstProviders.Add("Btmon");
                lstProviders.Add("Downloads"); 
                lstProviders.Add("Fenopy");
                lstProviders.Add("H33t");
                lstProviders.Add("Isohunt");
                lstProviders.Add("Kickass");
                lstProviders.Add("Limetorrents");
                lstProviders.Add("Mininova"); 
                lstProviders.Add("Rarbg");
                lstProviders.Add("Reactor"); 
                lstProviders.Add("Torrenthound");
                lstProviders.Add("Torrents");
                lstProviders.Add("Yourbittorrent");
                lstProviders.Add("X1337");

                return lstProviders;
            }
        }

        /// <summary>
        /// Carica i provider specificati.
        /// </summary>
        /// <param name="providersName">Lista dei nomi dei provider da caricare.</param>
        /// <returns>Lista dei provider di ricerca.</returns>
        public static IList<TorrentSearchProvider> Load(IList<string> providersName)
        {
            IList<TorrentSearchProvider> lstResult = new List<TorrentSearchProvider>();

            // Null or empty names are skipped. Every other name is passed on, so one unknown name
            // makes the whole load fail.
            foreach(var pName in providersName)
            {
                if(!String.IsNullOrEmpty(pName))
                {
                    lstResult.Add(TorrentSearchProviderFactory.CreateTorrentSearchProvider(pName));
                }
            }

            return lstResult;
        }

        /// <summary>
        /// Crea un provider di ricerca.
        /// </summary>
        /// <param name="providerName">Nome del provider.</param>
        /// <returns>Provider di ricerca.</returns>
        public static TorrentSearchProvider CreateTorrentSearchProvider(string providerName)
        {
            // Builds an assembly-qualified type name from the provider name. An unknown name makes
            // Type.GetType return null, and CreateInstance then throws. The type needs a public
            // parameterless constructor, which here means a result cap of 100.
            return Activator.CreateInstance(Type.GetType(String.Format("TalbeRa.Torrent.Search.Providers.{0}TorrentSearchProvider, TalbeRa.Torrent", providerName))) as TorrentSearchProvider;
        }
    }
}
