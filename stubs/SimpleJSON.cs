// Stand-in for SimpleJSON, handing the parsing on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) =>
            string.IsNullOrEmpty(aJSON) ? null : new JSONNode(JsonDocument.Parse(aJSON).RootElement);
    }

    /// <summary>A node; one for a missing key holds no element, equals null and has the Value "".</summary>
    public class JSONNode
    {
        readonly JsonElement? element;

        internal JSONNode(JsonElement? element) => this.element = element;

        public JSONNode this[string aKey] =>
            new(element?.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(aKey, out var child) ? child : null);

        public string Value => element == null ? "" :
            element.Value.ValueKind == JsonValueKind.String ? element.Value.GetString() : element.Value.GetRawText();

        public static implicit operator string(JSONNode node) => node?.Value;

        public static bool operator ==(JSONNode a, object b) => b == null ? a is null || a.element == null : ReferenceEquals(a, b);

        public static bool operator !=(JSONNode a, object b) => !(a == b);

        public override bool Equals(object obj) => this == obj;

        public override int GetHashCode() => element?.GetHashCode() ?? 0;
    }
}
