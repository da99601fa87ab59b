using System;
using System.Collections.Generic;
using System.Windows.Documents;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// One part of StringHelpers.ToConcatenatedSpan: a property path (string), a Func&lt;Inline&gt;,
	/// a Func&lt;int, Inline&gt;, a Func&lt;Inline, Inline&gt; or an Action&lt;List&lt;Inline&gt;&gt;. A struct, so a
	/// null delegate still makes a part whose Value is null.
	/// </summary>
	public struct ConcatenatedSpanParameter
	{
		public ConcatenatedSpanParameter(object value)
		{
			Value = value;
		}

		public object Value { get; }

		public static implicit operator ConcatenatedSpanParameter(string path) => new ConcatenatedSpanParameter(path);
		public static implicit operator ConcatenatedSpanParameter(Func<Inline> part) => new ConcatenatedSpanParameter(part);
		public static implicit operator ConcatenatedSpanParameter(Func<int, Inline> part) => new ConcatenatedSpanParameter(part);
		public static implicit operator ConcatenatedSpanParameter(Func<Inline, Inline> part) => new ConcatenatedSpanParameter(part);
		public static implicit operator ConcatenatedSpanParameter(Action<List<Inline>> part) => new ConcatenatedSpanParameter(part);
	}
}
