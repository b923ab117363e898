/*
 * Holds a display name and a tag for combo boxes, with equality by value. Two instances are equal
 * when their names match ordinally and their tags match by object.Equals, and GetHashCode combines
 * the same two fields so it agrees with Equals.
 */
using System;

namespace BellaLix.MIPPlugin.SmartControlRoom
{
    public class TaggedItemShared
    {
        protected object _tag;
        protected string _displayName;

        public TaggedItemShared(string displayName, object tag)
        {
            _displayName = displayName;
            _tag = tag;

        }

        /// <summary>
        /// Tag takes part in Equals and GetHashCode. Changing it while the instance sits in a
        /// hash-based collection leaves it in the wrong bucket.
        /// </summary>
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// ComboBox의 내용물에 대한 비교 연산
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            var other = obj as TaggedItemShared;
            return other != null
                && string.Equals(_displayName, other._displayName, StringComparison.Ordinal)
                && object.Equals(_tag, other._tag);
        }
        /// <summary>
        /// Equals를 오버라이드하면 GetHashCode도 함께 오버라이드해야 함
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Uses an unchecked 17/23 combine, so overflow wraps, and a null field contributes
                // 0. For example, a null name and a null tag give (17*23+0)*23+0 = 8993.
                int hash = 17;
                hash = hash * 23 + (_displayName?.GetHashCode() ?? 0);
                hash = hash * 23 + (_tag?.GetHashCode() ?? 0);
                return hash;
            }
        }
        /// <summary>
        /// 콤보 박스 항목 표시 문자열
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // When _displayName is null, the text falls back to object.ToString, the type's full
            // name.
            return _displayName ?? base.ToString();
        }
    }
}
