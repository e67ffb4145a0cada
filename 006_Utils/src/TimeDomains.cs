using Model;
using System;
using System.Collections.Generic;

namespace Utils
{
	/// <summary>
	/// A time domain in GDF notation, as the map data stores it. A single domain is
	/// "[(start){duration}]" or "[(start)(end)]"; a compound one is "[[...]op[...]]", where op is
	/// '+' (union), '-' (subtraction) or '*' (intersection). A term is a list of letter and
	/// number pairs: y year, M month, w week, d day, t weekday (1 = Sunday), f nth weekday of
	/// the month, l nth weekday from the month's end, h hour, m minute, s second.
	/// Example: "[(t2){d5}]*[(h7){h10}]" is Monday to Friday from 7:00 to 17:00.
	/// </summary>
	public class TimeDomains
	{
		private readonly ITimeDomain _domain;

		private TimeDomains(ITimeDomain domain)
		{
			_domain = domain;
		}

		public bool IsTimeInDomain(DateTime time)
		{
			return _domain.IsInTimeInterval(time);
		}

		/// <summary>
		/// Returns null when the text is not a valid time domain.
		/// </summary>
		public static TimeDomains Parse(string text)
		{
			try
			{
				int index = 0;
				ITimeDomain domain = ParseList(text, ref index);
				return index == text.Length ? new TimeDomains(domain) : null;
			}
			catch (FormatException)
			{
				return null;
			}
		}

		private static ITimeDomain ParseList(string text, ref int index)
		{
			var domains = new List<ITimeDomain> { ParseDomain(text, ref index) };
			var ops = new List<TimeDomainOp>();
			while (index < text.Length && "+-*".IndexOf(text[index]) >= 0)
			{
				ops.Add(new TimeDomainOp(text[index++]));
				domains.Add(ParseDomain(text, ref index));
			}
			return domains.Count == 1 ? domains[0] : new MultipleTimeDomain(domains, ops);
		}

		private static ITimeDomain ParseDomain(string text, ref int index)
		{
			Expect(text, ref index, '[');
			ITimeDomain domain;
			if (index < text.Length && text[index] == '[')
			{
				domain = ParseList(text, ref index);
			}
			else
			{
				Expect(text, ref index, '(');
				TimeTerm start = ParseTerm(text, ref index, ')');
				var interval = new TimeInterval();
				bool valid;
				if (index < text.Length && text[index] == '{')
				{
					index++;
					valid = interval.SetStartDuration(start, ParseTerm(text, ref index, '}'));
				}
				else
				{
					Expect(text, ref index, '(');
					valid = interval.SetStartEnd(start, ParseTerm(text, ref index, ')'));
				}
				if (!valid)
					throw new FormatException();
				domain = new SingleTimeDomain(interval);
			}
			Expect(text, ref index, ']');
			return domain;
		}

		private static TimeTerm ParseTerm(string text, ref int index, char end)
		{
			var term = new TimeTerm();
			var days = new List<DayOfWeek>();
			while (index < text.Length && text[index] != end)
			{
				char field = text[index++];
				int start = index;
				if (index < text.Length && text[index] == '-')
					index++;
				while (index < text.Length && char.IsDigit(text[index]))
					index++;
				int value = int.Parse(text.Substring(start, index - start));
				switch (field)
				{
				case 'y': term.Year = value; break;
				case 'M': term.Month = (byte)value; break;
				case 'w': term.Week = (sbyte)value; break;
				case 'd': term.Day = (sbyte)value; break;
				case 't': days.Add((DayOfWeek)(value - 1)); break;
				case 'f': term.WeekDay = (byte)value; break;
				case 'l': term.WeekDayRev = (byte)value; break;
				case 'h': term.Hour = (sbyte)value; break;
				case 'm': term.Minute = (sbyte)value; break;
				case 's': term.Second = (sbyte)value; break;
				default: throw new FormatException();
				}
			}
			Expect(text, ref index, end);
			if (days.Count > 0)
				term.DaysInWeek = days.ToArray();
			return term;
		}

		private static void Expect(string text, ref int index, char c)
		{
			if (index >= text.Length || text[index] != c)
				throw new FormatException();
			index++;
		}
	}
}
