// Stand-in for the SimpleJSON library, which NuGet does not serve: a small JSON tree with the members
// the framework calls. System.Text.Json does the parsing and the string escaping. A missing key or
// index gives a node that == null; setting a value or a key on a missing key's node adds it to its
// parent.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        private List<JSONNode> children;
        private List<string> keys;
        private string value;
        private bool isString;
        private JSONNode parent;
        private string key;

        /// <summary>
        /// Null for empty or blank text; throws on text that is not JSON.
        /// </summary>
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            using (JsonDocument document = JsonDocument.Parse(text))
            {
                return From(document.RootElement);
            }
        }

        private static JSONNode From(JsonElement element)
        {
            JSONNode node = new JSONNode();
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    node.MakeContainer(true);
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        node[property.Name] = From(property.Value);
                    }
                    break;
                case JsonValueKind.Array:
                    node.MakeContainer(false);
                    node.children.AddRange(element.EnumerateArray().Select(From));
                    break;
                case JsonValueKind.String:
                    node.Value = element.GetString();
                    break;
                case JsonValueKind.Null:
                    break;
                default:
                    node.value = element.GetRawText();
                    break;
            }
            return node;
        }

        public static implicit operator JSONNode(string s)
        {
            JSONNode node = new JSONNode();
            node.Value = s;
            return node;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aIsNull = IsNull(a);
            bool bIsNull = IsNull(b);
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        /// <summary>
        /// A null reference, a JSON null, or a missing key's or index's node.
        /// </summary>
        private static bool IsNull(object obj)
        {
            JSONNode node = obj as JSONNode;
            return obj == null || (object)node != null && node.children == null && node.value == null;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public JSONNode this[int index]
        {
            get { return index >= 0 && index < Count ? children[index] : new JSONNode(); }
        }

        public JSONNode this[string key]
        {
            get
            {
                int index = keys == null ? -1 : keys.IndexOf(key);
                return index < 0 ? new JSONNode { parent = this, key = key } : children[index];
            }
            set
            {
                if (keys == null)
                {
                    MakeContainer(true);
                }
                int index = keys.IndexOf(key);
                if (index < 0)
                {
                    keys.Add(key);
                    children.Add(value);
                }
                else
                {
                    children[index] = value;
                }
            }
        }

        public int Count
        {
            get { return children == null ? 0 : children.Count; }
        }

        public IEnumerable<JSONNode> Childs
        {
            get { return children ?? new List<JSONNode>(); }
        }

        public string Value
        {
            get { return value ?? string.Empty; }
            set
            {
                this.value = value;
                isString = true;
                children = null;
                keys = null;
                Attach();
            }
        }

        public int AsInt
        {
            get
            {
                double number;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (int)number : 0;
            }
            set
            {
                Value = value.ToString(CultureInfo.InvariantCulture);
                isString = false;
            }
        }

        /// <summary>
        /// Throws for an index out of range or for a node without children, where SimpleJSON's
        /// Remove returns null.
        /// </summary>
        public void Remove(int index)
        {
            children.RemoveAt(index);
            if (keys != null)
            {
                keys.RemoveAt(index);
            }
        }

        /// <summary>
        /// On a node that is not an object this throws, because keys is null; SimpleJSON returns
        /// null there.
        /// </summary>
        public void Remove(string key)
        {
            int index = keys.IndexOf(key);
            if (index >= 0)
            {
                Remove(index);
            }
        }

        public override string ToString()
        {
            if (children == null)
            {
                return value == null ? "null" : isString ? JsonSerializer.Serialize(value) : value;
            }
            IEnumerable<string> items = children.Select((child, i) => (keys == null ? string.Empty : JsonSerializer.Serialize(keys[i]) + ":") + child);
            return keys == null ? "[" + string.Join(",", items) + "]" : "{" + string.Join(",", items) + "}";
        }

        private void MakeContainer(bool isObject)
        {
            children = new List<JSONNode>();
            keys = isObject ? new List<string>() : null;
            value = null;
            Attach();
        }

        /// <summary>
        /// A missing key's node joins its parent once it holds something.
        /// </summary>
        private void Attach()
        {
            if (parent != null)
            {
                JSONNode target = parent;
                parent = null;
                target[key] = this;
            }
        }
    }
}
