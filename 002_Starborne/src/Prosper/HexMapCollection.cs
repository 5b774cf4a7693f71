/*
 * Maps a hex plus an integer hash to a value, keeping one bucket per hex in a list and, inside
 * each bucket, parallel lists of hashes and values. Every access packs the hex into one int, scans
 * the buckets linearly, then scans that bucket's hashes, so cost grows with the number of occupied
 * hexes and entries. Writing default(T) deletes the entry, so default values are never stored and
 * a miss reads back as default(T). The derived classes turn typed keys into hashes through
 * caller-supplied functions, and the second key type is complemented to keep it apart from the
 * first.
 */
using System;
using System.Collections.Generic;

namespace Prosper {
    public class HexMapCollection<T> {

        protected List<HexList> _lists;
        int _hexSubDefaultCapacity;

        /// <summary>
        /// Hashes and Values stay index-aligned, with position j in one pairing with position j in
        /// the other, and a bucket exists only while it holds at least one entry.
        /// </summary>
        protected class HexList {
            public int QR;
            public List<int> Hashes;
            public List<T> Values;
        }

        public HexMapCollection() {
            _hexSubDefaultCapacity = 2;
            _lists = new List<HexList>(4);
        }

        public HexMapCollection(int hexCapacity, int hexSubCapacity) {
            _hexSubDefaultCapacity = hexSubCapacity;
            _lists = new List<HexList>(hexCapacity);
        }

        public void Clear() {
            _lists.Clear();
        }

        /// <summary>
        /// Returns defaultValue instead of default(T) on a miss, letting the caller choose what an
        /// absent entry reads as.
        /// </summary>
        public T this[HexIndex hex, int hash, T defaultValue] {
            get {
                // Q fills the high 16 bits and R's low 16 bits the rest, since << and & bind
                // tighter than |; for Q 2 and R -1 this gives 0x2FFFF. Q values needing more than
                // 16 bits lose their top bits in the shift.
                int qr = hex.Q << 16 | hex.R & 0xffff;
                for (int i = 0; i < _lists.Count; ++i) {
                    if (_lists[i].QR == qr) {
                        List<int> hashes = _lists[i].Hashes;
                        for (int j = 0; j < hashes.Count; ++j) {
                            if (hash == hashes[j]) {
                                return _lists[i].Values[j];
                            } 
                        }
                        // Each packed hex has at most one bucket, because the setter adds a bucket
                        // only when none matches, so the search can stop here.
                        break;
                    } 
                }
                return defaultValue;
            }
        }

        public T this[HexIndex hex, int hash] {
            get {
                int qr = hex.Q << 16 | hex.R & 0xffff;
                for (int i = 0; i < _lists.Count; ++i) {
                    if (_lists[i].QR == qr) {
                        List<int> hashes = _lists[i].Hashes;
                        for(int j = 0; j < hashes.Count; ++j) {
                            if(hash == hashes[j]) {
                                return _lists[i].Values[j];
                            }
                        }
                        break;
                    }
                }
                return default(T);
            }
            set {
                // A default value is treated as removal, which keeps buckets free of entries that
                // would read the same as absent ones.
                if(EqualityComparer<T>.Default.Equals(value, default(T))) {
                    Remove(hex, hash);
                    return;
                }
                int qr = hex.Q << 16 | hex.R & 0xffff;
                for (int i = 0; i < _lists.Count; ++i) {
                    if (_lists[i].QR == qr) {
                        List<int> hashes = _lists[i].Hashes;
                        for (int j = 0; j < hashes.Count; ++j) {
                            if (hash == hashes[j]) {
                                _lists[i].Values[j] = value;
                                return;
                            }
                        }
                        // The hex already has a bucket but not this hash, so both lists are
                        // appended together to keep them aligned.
                        hashes.Add(hash);
                        _lists[i].Values.Add(value);
                        return;
                    }
                } 
                HexList hexList = new HexList();
                hexList.QR = qr;
                hexList.Hashes = new List<int>(_hexSubDefaultCapacity);
                hexList.Values = new List<T>(_hexSubDefaultCapacity);
                hexList.Hashes.Add(hash);
                hexList.Values.Add(value);
                _lists.Add(hexList);
            }
        }

        /// <summary>
        /// Drops the whole bucket when this was its only entry; does nothing if the hex or the hash
        /// is absent.
        /// </summary>
        void Remove(HexIndex hex, int hash) {
            int qr = hex.Q << 16 | hex.R & 0xffff;
            for (int i = 0; i < _lists.Count; ++i) {
                if (_lists[i].QR == qr) {
                    List<int> hashes = _lists[i].Hashes;
                    for (int j = 0; j < hashes.Count; ++j) {
                        if (hash == hashes[j]) {
                            if(hashes.Count <= 1) {
                                _lists.RemoveAt(i);
                                return;
                            } else {
                                hashes.RemoveAt(j);
                                _lists[i].Values.RemoveAt(j);
                                return;
                            }
                        } 
                    }
                    break;
                } 
            }
        }
    }

    public class HexMapCollection<TKey, T> : HexMapCollection<T> {

        public Func<TKey, int> GetHash;

        public HexMapCollection(Func<TKey, int> getHash) {
            GetHash = getHash;
        }
        public HexMapCollection(Func<TKey, int> getHash, int hexCapacity, int hexSubCapacity) : base(hexCapacity, hexSubCapacity) {
            GetHash = getHash;
        }

        public T this[HexIndex hex, TKey key] {
            get {
                return this[hex, GetHash(key)];
            }
            set {
                this[hex, GetHash(key)] = value;
            }
        }

        public T this[HexIndex hex, TKey key, T defaultValue] {
            get {
                return this[hex, GetHash(key), defaultValue];
            }
        }
    }

    public class HexMapCollection<TKey1, TKey2, T> : HexMapCollection<TKey1, T> {

        public Func<TKey2, int> GetHash2;

        public HexMapCollection(Func<TKey1, int> getHash1, Func<TKey2, int> getHash2) : base(getHash1) {
            GetHash2 = getHash2;
        }
        public HexMapCollection(Func<TKey1, int> getHash1, Func<TKey2, int> getHash2, int hexCapacity, int hexSubCapacity) : base(getHash1, hexCapacity, hexSubCapacity) {
            GetHash2 = getHash2;
        }

        public T this[HexIndex hex, TKey2 key] {
            get {
                // Complementing the hash puts TKey2 keys in different slots from TKey1 keys with
                // the same hash; for example, GetHash2 returning 5 stores under -6, though a TKey1
                // key hashing to -6 would share that slot.
                return this[hex, ~GetHash2(key)];
            }
            set {
                this[hex, ~GetHash2(key)] = value;
            }
        }

        public T this[HexIndex hex, TKey2 key, T defaultValue] {
            get {
                return this[hex, ~GetHash2(key), defaultValue];
            }
        }
    }
}
