/*
 * Supplies a date formatter used by the filter classes and a keyed collection of NameOperatorValue
 * conditions built on NameObjectCollectionBase. A condition can be added from a name and a value
 * (which implies "="), from a name, operator text and value, or as a ready object. Operator text
 * is parsed through LogicalOperator and rejected when it is invalid. Keys follow the base class
 * rules: they compare case-insensitively, duplicates are kept, and a lookup by key returns the
 * first match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ElnoLia.TwilioServer
{
	public static class DateExtensions
	{

		/// <summary>
		/// Helper function used to set date range
		/// </summary>
		/// <param name="Date"></param>
		/// <returns></returns>
		public static string ToYYYYMMDD(this DateTime? Date){
			// A null date yields an empty string; otherwise the time part is dropped, so 3 Jun
			// 2009 14:30 gives "2009-06-03".
			if (Date != null)
				return Date.Value.ToString("yyyy-MM-dd");
			return "";
		}
	}

	public class NameOperatorValueCollection : NameObjectCollectionBase
	{
		/// <summary>
		/// Scratch entry reused by the integer indexer; DictionaryEntry is a struct, so every
		/// caller receives its own copy.
		/// </summary>
		private DictionaryEntry _de;

		public NameOperatorValueCollection()
		{

		}

		public NameOperatorValueCollection(IDictionary d, bool bReadOnly)
		{
			// Add Items to NameObjectCollectionBase
			foreach (DictionaryEntry de in d)
			{
				if (de.Value is NameOperatorValue)
				{
					BaseAdd((string)de.Key, de.Value);
				}
				else
				{
					throw new ApplicationException("Object '" + (string)de.Key + "' is not a NameOperatorValue");
				}
			}

			// Read-only is set only after the entries are added, because the base class rejects
			// additions once it is read-only.
			IsReadOnly = bReadOnly;
		}

		public DictionaryEntry this[int index]
		{
			get
			{
				_de.Key = BaseGetKey(index);
				_de.Value = BaseGet(index);
				return _de;
			}
		}

		public NameOperatorValue this[string key]
		{
			get
			{
				return BaseGet(key) as NameOperatorValue;
			}
			set
			{
				BaseSet(key, value);
			}
		}

		public String[] AllKeys
		{
			get
			{
				return BaseGetAllKeys();
			}
		}

		public Array AllValues
		{
			get
			{
				return BaseGetAllValues();
			}
		}

		public string[] AllStringValues
		{
			get
			{
				string[] result = new string[Count];
				for (int i = 0; i < Count; i++)
				{
					NameOperatorValue nov = BaseGet(i) as NameOperatorValue;
					result[i] = nov == null ? null : Convert.ToString(nov.Value);
				}
				return result;
			}
		}

		public bool HasKeys
		{
			get
			{
				return BaseHasKeys();
			}
		}

		public void Add(string key, string value)
		{
			// A plain name and value is stored as an equality condition.
			Add(key, "=", value);
		}

		public void Add(string key, NameOperatorValue value)
		{
			BaseAdd(key, value);
		}

		public void Add(NameOperatorValue value)
		{
			BaseAdd(value.Name, value);
		}

		public void Add(string name, string equalityOperator, string value)
		{
			LogicalOperator.EqualityOperator op = LogicalOperator.OperatorValue(equalityOperator);
			if (op == LogicalOperator.EqualityOperator.Invalid)
			{
				throw new ApplicationException("Invalid Equality Operator '" + equalityOperator + "'");
			}
			Add(name, op, value);
		}

		public void Add(string name, LogicalOperator.EqualityOperator equalityOperator, string value)
		{
			BaseAdd(name, new NameOperatorValue() { Name = name, Operator = equalityOperator, Value = value });
		}

		public void Remove(string key)
		{
			BaseRemove(key);
		}

		public void Remove(int index)
		{
			BaseRemoveAt(index);
		}

		public void Clear()
		{
			BaseClear();
		}

	}
}
