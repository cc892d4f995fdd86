using System;

namespace Lanretor.Util {
	/// <summary>
	/// An int kept obfuscated in memory (and in the binary save), so that a memory scanner does
	/// not find the plain value. A class, because callers change it through a shared reference.
	/// </summary>
	[Serializable]
	public class EncryptedInt {
		static readonly Random KeySource = new Random();

		int _key;
		int _encrypted;

		public EncryptedInt(int value)
		{
			Value = value;
		}

		public int Value
		{
			get { return _encrypted ^ _key; }
			set
			{
				// A new key on every write, so the stored pattern changes even for the same value.
				_key = KeySource.Next(int.MinValue, int.MaxValue);
				_encrypted = value ^ _key;
			}
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
