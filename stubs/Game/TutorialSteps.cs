// Stand-in of the game host: reads a tutorial step of data/tutorial.json as the kind its "Kind" field names (UICmd, HUDCmd, GameCmd, SequenceBlock).
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class TutorialDefDataConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(TutorialDefData);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var data = JObject.Load(reader);
            TutorialDefData step;
            switch ((string)data["Kind"])
            {
                case "UICmd": step = new UICmd(); break;
                case "HUDCmd": step = new HUDCmd(); break;
                case "GameCmd": step = new GameCmd(); break;
                case "SequenceBlock": step = new SequenceBlock(); break;
                default: throw new JsonSerializationException("unknown tutorial step kind " + data["Kind"]);
            }
            using (var stepReader = data.CreateReader()) serializer.Populate(stepReader, step);
            return step;
        }

        public override bool CanWrite => false;
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
