/*
 * Abstract wrapper around a character string. Equality, hashing and the implicit string conversion
 * all go through ToString, which returns Value here. Two instances of any subclasses are equal
 * when their strings match. IsEmpty is true for a null or empty Value.
 */
using Tools;

namespace Japanese
{
    public abstract class JapaneseCharacter
    {
        public readonly string Value;

        public JapaneseCharacter(string value)
        {
            Value = value;
        }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(Value);
        }

        public override string ToString()
        {
            return Value;
        }

        public static implicit operator string(JapaneseCharacter k)
        {
            return k.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is JapaneseCharacter character)
            {
                return ToString().Equals(character.ToString());
            }

            return false;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
