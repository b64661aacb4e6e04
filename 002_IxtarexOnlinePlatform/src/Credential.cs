/*
 * Parses, formats and compares account identifiers of the form "type:username", with a bare "me"
 * naming the session's own account. The string form is what matters: equality, hashing, URL
 * encoding and JSON reading and writing all go through ToString. As a result, a credential passes
 * through JSON and query strings unchanged. The enum member names are the type prefixes written by
 * the constructor that takes a CredentialType.
 */
using System;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    public enum CredentialType
    {
        fed_id,
        device_id,
        username,
        InternalId,
    }

    /// <summary>
    /// An account identifier written "type:username" (for example "device_id:abc"), or "me" for
    /// the session's own account.
    /// </summary>
    [JsonConverter(typeof(CredentialJsonConverter))]
    public struct Credential : IEquatable<Credential>
    {
        private const string MeText = "me";

        private readonly string type;

        /// <summary>
        /// Splits at the first colon only, so "fed_id:a:b" gives type "fed_id" and Username "a:b".
        /// A string with no colon, such as "abc", has no type and is invalid unless it is "me".
        /// Null is read as the empty string.
        /// </summary>
        public Credential(string credential)
        {
            credential = credential ?? "";
            var separator = credential.IndexOf(':');
            if (separator < 0)
            {
                type = null;
                Username = credential;
            }
            else
            {
                type = credential.Substring(0, separator);
                Username = credential.Substring(separator + 1);
            }
        }

        public Credential(CredentialType credentialType, string username)
        {
            type = credentialType.ToString();
            Username = username ?? "";
        }

        public static Credential Me => new Credential(MeText);

        public string Username { get; }

        /// <summary>
        /// Only the bare form counts: "username:me" has a type, so it is not IsMe and is not equal
        /// to Me.
        /// </summary>
        public bool IsMe => type == null && Username == MeText;

        public bool IsValid => IsMe || (!string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(Username));

        public bool IsGameServer => CredentialType == CredentialType.InternalId;

        public CredentialType CredentialType
        {
            // A missing or unknown prefix falls back to username. So "abc" and "foo:abc" both
            // report username, even though their strings, and therefore their equality, differ.
            get { return Enum.TryParse(type, out CredentialType t) ? t : CredentialType.username; }
        }

        public string FormattedCredential => ToString();

        public string ToUrlEncodedString()
        {
            return Uri.EscapeDataString(ToString());
        }

        public override string ToString()
        {
            // A default(Credential) has both fields null and prints as the empty string.
            return type == null ? (Username ?? "") : type + ":" + Username;
        }

        public bool Equals(Credential other)
        {
            // Compares the formatted strings, so credentials built differently but printing the
            // same are equal. For example, new Credential("device_id:x") equals new
            // Credential(CredentialType.device_id, "x").
            return ToString() == other.ToString();
        }

        public override bool Equals(object obj)
        {
            return obj is Credential other && Equals(other);
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public static bool operator ==(Credential a, Credential b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Credential a, Credential b)
        {
            return !a.Equals(b);
        }

        public static implicit operator Credential(string credential)
        {
            return new Credential(credential);
        }

        public static explicit operator string(Credential credential)
        {
            return credential.ToString();
        }
    }

    internal class CredentialJsonConverter : JsonConverter<Credential>
    {
        public override Credential ReadJson(JsonReader reader, Type objectType, Credential existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null gives a null Value, which becomes an empty credential.
            return new Credential(reader.Value?.ToString());
        }

        public override void WriteJson(JsonWriter writer, Credential value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }
    }
}
