using System;
using System.Collections;

namespace _veltavo.org.util 
{
	public class BitSet32
	{
		private BitArray types;

		/// <summary> initialize the Set</summary>
		public BitSet32()
		{
			types = new BitArray(32);
		}
		public BitSet32(int value)
		{
			int[] x = new int[1];
			x[0] = value;
			types = new BitArray(x);
		}

		/// <summary>read/write bit at position index</summary>
		/// <exception cref="Exception"> if index not from [0..31]</exception>
		public bool this[int index] {
			get {
				return isEnabled(index);
			}
			set {
				setBit(index, value);
			}
		}
		
		public void setBit(int bit, bool enabled) 
		{
			types[bit]=enabled;
		}
		public bool isEnabled(int bit) 
		{
			return types[bit];
		}

		public int Data 
		{
			get
			{
				int [] x = new int[1];
				types.CopyTo(x,0);
				return x[0];
			}
		}
		
	}
}
