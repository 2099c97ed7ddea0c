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
	
	public override object ReadJson(Type type, Dictionary<string, object> value)
	{		
		int _y = int.Parse(value["y"].ToString());
		int _m = int.Parse(value["m"].ToString());
		int _d = int.Parse(value["d"].ToString());
		
		int _hh = int.Parse(value["hh"].ToString());
		int _mm = int.Parse(value["mm"].ToString());
		int _ss = int.Parse(value["ss"].ToString());
		
		DateTime date = new DateTime(_y, _m, _d, _hh, _mm, _ss);

		return date;
	}
}
