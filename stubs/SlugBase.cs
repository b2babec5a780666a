// Stand-in for SlugBase: characters read from their JSON files, player features and custom player colours.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace SlugBase
{
    public static class SlugBaseCharacter
    {
        public static readonly Dictionary<string, JsonObject> Registry = new();
        public static void Register(string path)
        {
            JsonObject json = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            Registry[(string)json["id"]] = json;
        }
        public static JsonNode Feature(Player player, string id) => player != null && Registry.TryGetValue(player.SlugCatClass, out JsonObject json) ? json["features"]?[id] : null;
    }
}

namespace SlugBase.Features
{
    public class PlayerFeature<T>
    {
        public readonly string id;
        public PlayerFeature(string id) => this.id = id;
        public bool TryGet(Player player, out T value)
        {
            JsonNode node = SlugBaseCharacter.Feature(player, id);
            value = node == null ? default : node.GetValue<T>();
            return node != null;
        }
    }

    public static class FeatureTypes
    {
        public static PlayerFeature<bool> PlayerBool(string id) => new(id);
    }
}

namespace SlugBase.DataTypes
{
    public class PlayerColor
    {
        public readonly string Name;
        public PlayerColor(string name) => Name = name;
        public Color? GetColor(PlayerGraphics graphics)
        {
            if (SlugBaseCharacter.Feature(graphics?.player, "custom_colors") is not JsonArray colors) return null;
            foreach (JsonNode color in colors)
            {
                if ((string)color["name"] != Name) continue;
                int rgb = int.Parse(((string)color["story"]).TrimStart('#'), NumberStyles.HexNumber);
                return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
            }
            return null;
        }
    }
}
