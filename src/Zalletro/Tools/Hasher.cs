/*
 * Computes 64-bit FNV-1a hashes of strings. BakePath also hashes every slash-separated prefix, so
 * 'Target/Lived/Player' yields the hashes of 'Target', 'Target/Lived' and the full path.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalletro.Tools
{
    public static class Hasher
    {
        public static HashSet<long> BakePath(string path)
        {
            HashSet<long> hashes = new();
            if (string.IsNullOrEmpty(path))
                return hashes;

            string[] parts = path.Split('/');
            string currentPath = "";

            for (int i = 0; i < parts.Length; i++)
            {
                currentPath = i == 0
                    ? parts[i]
                    : currentPath + "/" + parts[i];

                hashes.Add(GetInt64Hash(currentPath));
            }
            return hashes;
        }
        public static long BakeSingle(string path)
        {
            if (string.IsNullOrEmpty(path))
                return 0;
            return GetInt64Hash(path);
        }
        public static long GetInt64Hash(string str)
        {
            if (string.IsNullOrEmpty(str))
                return 0;

            ulong hash = 14695981039346656037UL; // FNV offset basis
            for (int i = 0; i < str.Length; i++)
            {
                // Each UTF-16 char is XORed in whole rather than byte by byte, so non-ASCII text
                // hashes differently from byte-wise FNV-1a over UTF-8. Null or empty input returns
                // 0.
                hash = hash ^ str[i];
                hash *= 1099511628211UL; // FNV prime
            }
            return (long)hash;
        }
    }
}
