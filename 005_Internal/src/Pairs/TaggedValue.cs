using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Text.Formatting;

namespace Pairs
{
	internal struct TaggedValue
	{
		private long key;

		private object value;

		public TaggedValue(long key, object value)
		{
			// A struct constructor must assign every field before it can call instance members, so
			// both fields are zeroed before the setters run.
			this.key = 0L;
			this.value = null;
			SetKey(key);
			SetValue(value);
		}

		public readonly long GetKey()
		{
			return key;
		}

		public void SetKey(long key)
		{
			this.key = key;
		}

		public readonly object GetValue()
		{
			return value;
		}

		public void SetValue(object value)
		{
			this.value = value;
		}
	}
}
