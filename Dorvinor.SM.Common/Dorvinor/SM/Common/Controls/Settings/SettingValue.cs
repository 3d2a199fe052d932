/*
 * Holds one setting as a string, an int or a byte array, with at most one of the three set by each
 * constructor. Implicit conversions let callers pass plain values where a SettingValue is
 * expected, as GetSetting's Default does, and read the int or string back out. Bytes come back
 * through BinaryValue only.
 */
namespace Dorvinor.SM.Common.Controls.Settings
{
	// Class makes storing and retrieving setting values similar, regardless if Strings, Ints, or Binary.
	public class SettingValue
	{
		private string szValue;
		private int? nValue;
		private byte[] pbValue;

        /// <summary>
        /// The first non-null field wins, in the order string, int, bytes; with none set the base
        /// object's text is returned.
        /// </summary>
        public override string ToString()
        {
            if (szValue != null)
            {
                return szValue;
            }
            if (nValue != null)
            {
                return nValue.ToString();
            }
            if (pbValue != null)
            {
                return pbValue.ToString();
            }
            return base.ToString();
        }
        
        public SettingValue()
		{
			szValue = null;
			nValue = null;
			pbValue = null;
		}
		public SettingValue(int nValue)
		{
			szValue = null;
			this.nValue = nValue;
			pbValue = null;
		}
		public SettingValue(string szValue)
		{
			this.szValue = szValue;
			nValue = null;
			pbValue = null;
		}
		public SettingValue(byte[] pbValue)
		{
			szValue = null;
			nValue = null;
			this.pbValue = pbValue;
		}
		
		public static implicit operator SettingValue(int nValue)
		{
			return new SettingValue(nValue);
		}
		public static implicit operator SettingValue(string szValue)
		{
			return new SettingValue(szValue);
		}
		public static implicit operator SettingValue(byte[] pbValue)
		{
			return new SettingValue(pbValue);
		}

		/// <summary>
		/// Throws when the value holds no int, as when built from a string or byte array, and on a
		/// null Value; the string conversion below returns null instead in the first case.
		/// </summary>
		public static implicit operator int(SettingValue Value)
		{
			return (int)Value.nValue;
		}
		public static implicit operator string(SettingValue Value)
		{
			return Value.szValue;
		}
		public byte[] BinaryValue
		{
			get{return pbValue;}
			set{pbValue = value;}
		}
	}
}
