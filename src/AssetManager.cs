/*
 * Loads content through a shared ContentManager and caches each result by asset name, so repeated
 * requests return the same object. ContentManager must be set before the first request for an
 * uncached name.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace Eldedex.RaldaNia
{
    class AssetManager
    {
        private static Dictionary<string, Object> loadedContent;

        static AssetManager()
        {
            loadedContent = new Dictionary<string, Object>();
        }

        internal static ContentManager ContentManager { get; set; }

        public static T GetAsset<T>(string assetName)
        {
            // A cached name requested as a different type fails in the cast below instead of
            // loading again.
            if (loadedContent.ContainsKey(assetName))
            {
                return (T)(loadedContent[assetName]);
            }
            else
            {
                loadedContent[assetName] = ContentManager.Load<T>(assetName);
                return (T)loadedContent[assetName];               
            }
        }
    }
}
