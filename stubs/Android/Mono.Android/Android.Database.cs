// Stand-in for Mono.Android: Android.Database (ICursor, MatrixCursor, ContentObserver).
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.OS;
using Android.Runtime;

namespace Android.Database
{
	public interface ICursor : IJavaObject
	{
		int Count { get; }
		void Close();
		int GetColumnIndex(string columnName);
		int GetInt(int columnIndex);
		string GetString(int columnIndex);
		bool MoveToPosition(int position);
	}

	/// <summary>Rows of values in memory, read by a position that starts before the first row.</summary>
	public class MatrixCursor : Java.Lang.Object, ICursor
	{
		private readonly string[] columns;
		private readonly List<object[]> rows = new List<object[]>();
		private int position = -1;

		public MatrixCursor(string[] columnNames)
		{
			columns = columnNames;
		}

		public int Count
		{
			get { return rows.Count; }
		}

		public void AddRow(Java.Lang.Object[] columnValues)
		{
			// A row whose length differs from the column count is accepted here, while Android
			// throws IllegalArgumentException.
			var row = new object[columnValues.Length];
			for (int i = 0; i < row.Length; i++)
				row[i] = Java.Lang.Object.Unbox(columnValues[i]);
			rows.Add(row);
		}

		public void Close()
		{
		}

		public int GetColumnIndex(string columnName)
		{
			return Array.IndexOf(columns, columnName);
		}

		public bool MoveToPosition(int position)
		{
			this.position = Math.Max(-1, Math.Min(rows.Count, position));
			return position >= 0 && position < rows.Count;
		}

		public int GetInt(int columnIndex)
		{
			var value = Cell(columnIndex);
			return value == null ? 0 : value is string s ? int.Parse(s, CultureInfo.InvariantCulture) : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public string GetString(int columnIndex)
		{
			return Cell(columnIndex) is object value ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
		}

		private object Cell(int columnIndex)
		{
			return rows[position][columnIndex];
		}
	}

	/// <summary>ContentResolver.NotifyChange calls OnChange.</summary>
	public abstract class ContentObserver : Java.Lang.Object
	{
		protected ContentObserver(Handler handler)
		{
		}

		public virtual void OnChange(bool selfChange)
		{
		}
	}
}
