// Stand-in for the JsonFx JSON library: reads and writes public fields, hands the work to
// System.Text.Json, and lets a JsonConverter write a type as a dictionary of its own.
using System;
using System.Collections.Generic;
using System.Text.Json;
using STJ = System.Text.Json.Serialization;

namespace JsonFx.Json
{
    public abstract class JsonConverter
    {
        public abstract bool CanConvert(Type t);
        public abstract Dictionary<string, object> WriteJson(Type type, object value);
        public abstract object ReadJson(Type type, Dictionary<string, object> value);
    }

    public static class JsonReader
    {
        public static T Deserialize<T>(string value, params JsonConverter[] converters)
        {
            return JsonSerializer.Deserialize<T>(value, Options.For(converters));
        }
    }

    public static class JsonWriter
    {
        public static string Serialize(object value, params JsonConverter[] converters)
        {
            return JsonSerializer.Serialize(value, value.GetType(), Options.For(converters));
        }
    }

    internal static class Options
    {
        internal static JsonSerializerOptions For(JsonConverter[] converters)
        {
            JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
            foreach (JsonConverter converter in converters) options.Converters.Add(new Factory(converter));
            return options;
        }
    }

    internal class Factory : STJ.JsonConverterFactory
    {
        private readonly JsonConverter _converter;

        internal Factory(JsonConverter converter)
        {
            _converter = converter;
        }

        public override bool CanConvert(Type typeToConvert)
        {
            return _converter.CanConvert(typeToConvert);
        }

        public override STJ.JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            return (STJ.JsonConverter)Activator.CreateInstance(typeof(Adapter<>).MakeGenericType(typeToConvert), _converter);
        }
    }

    internal class Adapter<T> : STJ.JsonConverter<T>
    {
        private readonly JsonConverter _converter;

        public Adapter(JsonConverter converter)
        {
            _converter = converter;
        }

        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Values in the dictionary handed to ReadJson arrive as System.Text.Json JsonElement
            // values, not as the plain strings, numbers, lists and dictionaries JsonFx gives, so a
            // converter must unpack them through JsonElement.
            Dictionary<string, object> value = JsonSerializer.Deserialize<Dictionary<string, object>>(ref reader);
            return (T)_converter.ReadJson(typeToConvert, value);
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, _converter.WriteJson(typeof(T), value));
        }
    }
}
