/*
 * Converts DateTime values for the JsonFx serializer into a dictionary of six integer fields and
 * back. Only year through second is kept, so milliseconds and the DateTime kind are lost on a
 * round trip.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class DateTimeConverter : JsonConverter
{
	public DateTimeConverter() {
	}
	
	public override bool CanConvert(Type t)
	{
		return t == typeof(DateTime);
	}
	
	public override Dictionary<string, object> WriteJson(Type type, object value)	
	{
		DateTime dt = (DateTime)value;
		
		Dictionary<string, object> result = new Dictionary<string, object>();
		result.Add("y", dt.Year);
		result.Add("m", dt.Month);
		result.Add("d", dt.Day);
		result.Add("hh", dt.Hour);
		result.Add("mm", dt.Minute);
		result.Add("ss", dt.Second);
		
		return result;
	}
	
	/// <summary>
	/// Each field is read through ToString and int.Parse, so any numeric type the reader produced
	/// is accepted. A missing key or an out-of-range part throws.
	/// </summary>
	public override object ReadJson(Type type, Dictionary<string, object> value)
	{		
		int year = int.Parse(value["y"].ToString());
		int month = int.Parse(value["m"].ToString());
		int day = int.Parse(value["d"].ToString());
		
		int hour = int.Parse(value["hh"].ToString());
		int minute = int.Parse(value["mm"].ToString());
		int second = int.Parse(value["ss"].ToString());
		
		return new DateTime(year, month, day, hour, minute, second);
	}
}
