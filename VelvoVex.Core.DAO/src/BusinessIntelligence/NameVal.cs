
/*
 * Holds a key name, a string value and a default flag, all set once by the constructor and
 * readable afterwards.
 */
namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    /// <summary>
    /// Immutable after construction: all setters are private.
    /// </summary>
    public class NameVal
    {
        public string KeyName { get; private set; }
        public string Value { get; private set; }
        public bool FromDefault { get; private set; }

        public NameVal(string keyName, string value, bool fromDefault)
        {
            KeyName = keyName;
            Value = value;
            FromDefault = fromDefault;
        }

        public override string ToString()
        {
            // A null KeyName or Value prints as nothing between the quotes, as in name=''.
            return $"[NV name='{KeyName}' value='{Value}' fromDefault='{FromDefault}' ]";
        }
    }
}
