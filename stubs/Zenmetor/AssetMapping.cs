// Stand-in for the maker's asset mapping library: one mapper whose asset-name mapping Reset clears.
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.AssetMapping
{
    public class AssetMapper
    {
        private static AssetMapper _instance;
        private readonly Dictionary<string, string> _mapping = new Dictionary<string, string>();

        public static AssetMapper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AssetMapper();
                }
                return _instance;
            }
        }

        public void Reset()
        {
            _mapping.Clear();
            Debug.Log("AssetMapper.Reset()");
        }
    }
}
