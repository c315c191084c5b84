// Stand-in for the maker's runtime data protection library: Encrypted<T> keeps a value masked in
// memory (its bytes XORed with a per-instance random key) and converts to and from T.
using System;
using System.Runtime.InteropServices;

namespace Zenmetor.RuntimeDataProtection
{
    public class Encrypted<T> where T : unmanaged
    {
        private readonly byte[] _key;
        private readonly byte[] _masked;

        public Encrypted(T value)
        {
            Span<byte> raw = MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref value, 1));
            _key = new byte[raw.Length];
            Random.Shared.NextBytes(_key);
            _masked = new byte[raw.Length];
            for (int i = 0; i < raw.Length; i++)
            {
                _masked[i] = (byte)(raw[i] ^ _key[i]);
            }
        }

        private T Unmask()
        {
            T value = default(T);
            Span<byte> raw = MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref value, 1));
            for (int i = 0; i < raw.Length; i++)
            {
                raw[i] = (byte)(_masked[i] ^ _key[i]);
            }
            return value;
        }

        public static implicit operator Encrypted<T>(T value)
        {
            return new Encrypted<T>(value);
        }

        /// <summary>A null Encrypted reads as default(T).</summary>
        public static implicit operator T(Encrypted<T> value)
        {
            return value == null ? default(T) : value.Unmask();
        }
    }
}
