/*
 * Wraps one raw text string and answers every question by parsing it again on each call. Text
 * starting with "{" is treated as a model of keyed entries, text starting with "[" as a
 * collection, and any other non-blank text as a single key/value entry. Reads split the text into
 * pieces through _GetCollection, then wrap each piece in a new JsonObject to ask its Key and Value
 * through _GetKey and _GetValue. Writes all go through _Add, which either splices a new value over
 * an old one or inserts a "\"key\":value" entry before the last character. The only state held
 * here is the string itself.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace eltadex.Json
{
    public class JsonObject: JsonObjectModel
    {
        /// <summary>
        /// The whole state of the object: every property and method reads this text and every write
        /// replaces it, so no parsed form can go stale between calls.
        /// </summary>
        private string _Json;

        /// <summary>
        /// Starts from empty text, which every property treats as blank: not a value, model or
        /// collection, with Count 0 and null from the indexer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonObject()
          : this("")
        {
        }

        /// <summary>
        /// Takes the text of any object through ToString, so a JsonObject passed in gives a
        /// separate object holding its current text, and a null argument throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonObject(object rawjson)
        {
            this._Json = rawjson.ToString();
        }

        /// <summary>
        /// True for any non-blank text that does not start with "{" or "["; the start check runs on
        /// the untrimmed text, so text with leading spaces before a brace still counts as a value.
        /// </summary>
        public bool isValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this._Json.Trim() == "")
                {
                    return false;
                }
                if (this.isModel || this.isCollection)
                {
                    return false;
                }
                return true;
            }
        }

        public bool isModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this._Json.Trim() == "")
                {
                    return false;
                }
                if (this._Json.StartsWith("{"))
                {
                    return true;
                }
                return false;
            }
        }

        public bool isCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this._Json.Trim() == "")
                {
                    return false;
                }
                if (this._Json.StartsWith("["))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Blank text gives 0, anything not starting with "{" (a collection included) gives 1, and
        /// a model gives the number of pieces _GetCollection splits it into.
        /// </summary>
        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this._Json.Trim() == "")
                {
                    return 0;
                }
                if (!this.isModel)
                {
                    return 1;
                }
                return this.GetCollection().Count;
            }
        }

        /// <summary>
        /// Only a single entry has a key; models, collections and blank text give null, which
        /// GetKeys relies on to skip nested items.
        /// </summary>
        public string Key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.isValue)
                {
                    return this._GetKey(this._Json);
                }
                return null;
            }
        }

        public string Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!this.isValue)
                {
                    return null;
                }
                return this._GetValue(this._Json);
            }
            // Keeps everything up to and including the first colon and replaces the rest, e.g.
            // "a":1 set to 2 becomes "a":2; with no colon IndexOf gives -1, the kept prefix is
            // empty and the whole text becomes the value.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._Json = this._Json.Substring(0, this._Json.IndexOf(':') + 1) + value;
            }
        }

        /// <summary>
        /// An int key is not a position here: on a model it is turned into a string and looked up
        /// as a key name, so this[3] reads the entry keyed "3", and only on non-model text does 0
        /// mean the whole Value. A string key on non-model text returns Value whatever the key is.
        /// Keys of other types give null, and a null key throws on GetType.
        /// </summary>
        public virtual object this[object key]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this._Json.Trim() == "")
                {
                    return null;
                }
                if (key.GetType() == typeof(int))
                {
                    if ((int)key < 0)
                    {
                        return null;
                    }
                    if (!this.isModel)
                    {
                        if ((int)key == 0)
                        {
                            return this.Value;
                        }
                        return null;
                    }
                    return this.GetValue(key.ToString());
                }
                else
                {
                    if (!(key.GetType() == typeof(string)))
                    {
                        return null;
                    }
                    if (!this.isModel)
                    {
                        return this.Value;
                    }
                    if (!this.ContainsKey(key.ToString()))
                    {
                        return null;
                    }
                    return this.GetValue(key.ToString());
                }
            }
            // Writing uses the replace path of _Add, where an int key is taken as a position,
            // unlike the getter above.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._Add(key, value, false);
            }
        }

        /// <summary>
        /// Null for non-model text. Each piece is wrapped and asked for its Key, so nested models
        /// or collections without a key are left out and the list can be shorter than Count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetKeys()
        {
            if (!this.isModel)
            {
                return null;
            }
            List<string> list = new List<string>();
            foreach (string text in this._GetCollection(this._Json))
            {
                string key = new JsonObject(text).Key;
                if (!string.IsNullOrEmpty(key))
                {
                    list.Add(key);
                }
            }
            return list;
        }

        /// <summary>
        /// On a model this rebuilds the whole key list and scans it, so each call reparses the
        /// text; on other text it compares with Key, which is null for a collection, so a null key
        /// matches there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsKey(string key)
        {
            if (!this.isModel)
            {
                if (key == this.Key)
                {
                    return true;
                }
                return false;
            }
            else
            {
                foreach (string text in this.GetKeys())
                {
                    if (key == text)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the value of the first entry with this key, or null for non-model text, an empty
        /// key or no match; a later entry with the same key is never reached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetValue(string key)
        {
            if (!this.isModel)
            {
                return null;
            }
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            foreach (string text in this._GetCollection(this._Json))
            {
                JsonObject jsonObject = new JsonObject(text);
                if (jsonObject.isValue && jsonObject.Key == key)
                {
                    return jsonObject.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetValue(string), but a missing value becomes an empty string so callers
        /// can use the result without a null check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSateValue(string key)
        {
            string value = this.GetValue(key);
            if (value == null)
            {
                return string.Empty;
            }
            return value;
        }

        /// <summary>
        /// Positional read: on a model the index picks a piece from _GetCollection, an index
        /// outside the list throws from the List indexer, and a keyless nested piece gives null. On
        /// other text the index is ignored and Value is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetValue(int index)
        {
            if (!this.isModel)
            {
                return this.Value;
            }
            JsonObject jsonObject = new JsonObject(this._GetCollection(this._Json)[index]);
            if (!jsonObject.isValue)
            {
                return null;
            }
            return jsonObject.Value;
        }

        /// <summary>
        /// Positional counterpart of GetValue(int) for keys; _Add also calls it to turn an int key
        /// into a key name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetKey(int index)
        {
            if (!this.isModel)
            {
                return this.Key;
            }
            JsonObject jsonObject = new JsonObject(this._GetCollection(this._Json)[index]);
            if (!jsonObject.isValue)
            {
                return null;
            }
            return jsonObject.Key;
        }

        /// <summary>
        /// Returns the value of the first entry with this key as a new JsonObject only when that
        /// value starts with "{", otherwise null; the result holds its own text, so editing it
        /// leaves this object unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonObject GetJson(string key)
        {
            if (!this.isModel)
            {
                return null;
            }
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            foreach (string text in this._GetCollection(this._Json))
            {
                JsonObject jsonObject = new JsonObject(text);
                if (jsonObject.isValue && jsonObject.Key == key)
                {
                    JsonObject jsonObject2 = new JsonObject(jsonObject.Value);
                    if (jsonObject2.isModel)
                    {
                        return jsonObject2;
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps the piece at this position whatever its kind; pieces shorter than two characters
        /// give null and an index out of range throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonObject GetJson(int index)
        {
            if (!this.isModel)
            {
                return null;
            }
            string text = this._GetCollection(this._Json)[index];
            if (text.Length < 2)
            {
                return null;
            }
            return new JsonObject(text);
        }

        /// <summary>
        /// Like GetJson(string), but the found value is returned only when it starts with "[".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonObject GetCollection(string key)
        {
            if (!this.isModel)
            {
                return null;
            }
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            foreach (string text in this._GetCollection(this._Json))
            {
                JsonObject jsonObject = new JsonObject(text);
                if (jsonObject.isValue && jsonObject.Key == key)
                {
                    JsonObject jsonObject2 = new JsonObject(jsonObject.Value);
                    if (jsonObject2.isCollection)
                    {
                        return jsonObject2;
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks only the first entry with this key; non-model text, an empty key or a missing key
        /// give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsCollection(string key)
        {
            if (!this.isModel)
            {
                return false;
            }
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            foreach (string text in this._GetCollection(this._Json))
            {
                JsonObject jsonObject = new JsonObject(text);
                if (jsonObject.isValue && jsonObject.Key == key)
                {
                    return new JsonObject(jsonObject.Value).isCollection;
                }
            }
            return false;
        }

        /// <summary>
        /// A single value gives an empty list; any other text has every piece wrapped, and Count
        /// uses this list for models.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<JsonObject> GetCollection()
        {
            List<JsonObject> list = new List<JsonObject>();
            if (this.isValue)
            {
                return list;
            }
            foreach (string text in this._GetCollection(this._Json))
            {
                list.Add(new JsonObject(text));
            }
            return list;
        }

        /// <summary>
        /// The useRef flag here only wraps the value in "#" marks; every call takes the append path
        /// of _Add, which still switches to replacing when the key already has a value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(string key, string value, bool useRef = false)
        {
            if (useRef)
            {
                this._Add(key, "#" + value + "#", true);
                return;
            }
            this._Add(key, value, true);
        }

        /// <summary>
        /// Appends the other object's text with no key of its own, so it lands as a bare piece
        /// before the last character.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(JsonObject json)
        {
            this._Add(null, json.ToString(), true);
        }

        /// <summary>
        /// The entry is found as _Add writes it, "\"key\":value", or else unquoted as key:value,
        /// wherever it stands. The cut starts at the entry and spans its key part plus the length
        /// GetValue reports, then at most one adjoining comma is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(string key)
        {
            if (!this.ContainsKey(key))
            {
                return;
            }
            string value = this.GetValue(key.ToString());
            if (value == null)
            {
                value = "";
            }
            string entry = this._EntryOf(key.ToString());
            this._Cut(this._Json.IndexOf(entry), entry.Length + value.Length);
        }

        /// <summary>
        /// Removes the first occurrence of the other object's exact text anywhere in this text,
        /// which may lie inside a nested value, then drops one adjoining comma as Remove(string)
        /// does; non-model text or no match leaves the text unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(JsonObject json)
        {
            if (!this.isModel)
            {
                return;
            }
            int position = this._Json.IndexOf(json.ToString());
            if (position < 0)
            {
                return;
            }
            this._Cut(position, json.ToString().Length);
        }

        /// <summary>
        /// Cuts length characters at position and lets only one separator go: a comma right after
        /// the cut is taken first, and the comma before the cut is dropped only when none follows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _Cut(int position, int length)
        {
            string before = this._Json.Substring(0, position);
            string after = this._Json.Substring(position + length);
            if (after.StartsWith(","))
            {
                after = after.Substring(1);
            }
            else if (before.EndsWith(","))
            {
                before = before.Substring(0, before.Length - 1);
            }
            this._Json = before + after;
        }

        /// <summary>
        /// The key part of an entry as it stands in the text: "\"key\":" as _Add writes it, or else
        /// the unquoted key:, which is also what an absent entry gives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string _EntryOf(string key)
        {
            string entry = "\"" + key + "\":";
            if (this._Json.IndexOf(entry) < 0)
            {
                entry = key + ":";
            }
            return entry;
        }

        /// <summary>
        /// Returns the stored text as is, which Add(JsonObject) and Remove(JsonObject) copy and
        /// search for.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return this._Json;
        }

        /// <summary>
        /// With useRef false this replaces: blank text falls through to appending, non-model text
        /// just gets a new Value, an int key becomes the key at that position, and a key not yet
        /// present is appended. With useRef true it appends, but hands back to the replace path
        /// when the key already has a value, so one key is not written twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _Add(object key, object value, bool useRef)
        {
            if (!useRef)
            {
                if (this._Json.Trim() == "")
                {
                    this._Add(key, value, true);
                    return;
                }
                // Negative positions are refused with an exception instead of being looked up.
                if (key.GetType() == typeof(int) && (int)key < 0)
                {
                    throw new Exception("无法设置负数键");
                }
                if (!this.isModel)
                {
                    this.Value = value.ToString();
                    return;
                }
                if (key.GetType() == typeof(int))
                {
                    key = this.GetKey((int)key);
                }
                if (!this.ContainsKey(key.ToString()))
                {
                    this._Add(key, value, true);
                    return;
                }
                // The splice point is just past the entry's key part, found as Remove(string) finds
                // it; the old value's length is then skipped, so the new value replaces exactly as
                // many characters as GetValue reports for the old one.
                string oldValue = this.GetValue(key.ToString());
                string entry = this._EntryOf(key.ToString());
                int position = this._Json.IndexOf(entry) + entry.Length;
                string before = this._Json.Substring(0, position);
                position += oldValue.Length;
                string after = this._Json.Substring(position, this._Json.Length - position);
                // A plain value containing a comma is wrapped in brackets, e.g. 1,2 becomes [1,2];
                // values already starting with "{" or "[" are left as they are.
                if (value.ToString().IndexOf(',') > -1 && !value.ToString().StartsWith("{") && !value.ToString().StartsWith("["))
                {
                    value = "[" + value + "]";
                }
                this._Json = before + value + after;
                return;
            }
            else
            {
                // Same bracket wrapping as the replace path, but only for keyed entries; a bare
                // piece from Add(JsonObject) is stored as given.
                if (value.ToString().IndexOf(',') > -1 && key != null && !value.ToString().StartsWith("{") && !value.ToString().StartsWith("["))
                {
                    value = "[" + value + "]";
                }
                // A keyed entry is the quoted key, a colon and the value, e.g. key a and value 1
                // give "a":1, which is what Remove(string) and the replace path search for.
                string entry = "\"" + key + "\":" + value;
                if (key == null)
                {
                    entry = value.ToString();
                }
                // Only exactly empty text takes the entry as is, so the first entry is stored
                // without braces and the text stays non-model until a second key arrives.
                if (this._Json == "")
                {
                    this._Json = entry;
                    return;
                }
                // Non-model text either has its value replaced when the key matches, or is wrapped
                // in braces so the new entry can go before the closing one.
                if (!this.isModel)
                {
                    if (key != null && key.ToString() == this.Key)
                    {
                        this.Value = value.ToString();
                        return;
                    }
                    this._Json = "{" + this._Json + "}";
                }
                if (this.isModel && key != null && this.GetValue(key.ToString()) != null)
                {
                    this._Add(key, value, false);
                    return;
                }
                // Inserts before the last character, taken as the closing brace; a separating
                // comma is added only when the text is longer than two characters, so "{}"
                // receives the entry without one.
                this._Json = this._Json.Insert(this._Json.Length - 1, ((this._Json.Length > 2) ? "," : "") + entry);
            }
        }
    }
}
