/*
 * Help metadata for classes and fields: a description, a display title and a show flag. The static
 * helpers read it by reflection from enum types and enum members. When a type or member lacks the
 * attribute, they build one from its name with StringCaseExtensions. HelpValues uses HelpTitle's
 * description of the type when composing text for undecorated members.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Weaverbird
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class WbHelpAttribute : Attribute
    {
        // Methods
        public WbHelpAttribute(bool show) : this(null, null, show)
        {
        }

        /// <summary>
        /// NewTitle stays null and Show is true; the enum helpers fill a missing NewTitle from the
        /// member name.
        /// </summary>
        public WbHelpAttribute(string description) : this(description, null, true)
        {
        }

        public WbHelpAttribute(string description, string newTitle, bool show)
        {
            Description = description;
            NewTitle = newTitle;
            Show = show;
        }

        /// <summary>
        /// Returns the first WbHelpAttribute declared directly on the enum type, or else a new one
        /// built from the type name. Nothing is cached, so the fallback is rebuilt on every call.
        /// </summary>
        public static WbHelpAttribute HelpTitle(Type enumType)
        {
            if (enumType == null)
            {
                throw new ArgumentNullException();
            }
            if (!enumType.IsEnum)
            {
                // The parameter name given to the exception is "enumerationType", not the real
                // name enumType.
                throw new ArgumentException("Must be an enumeration", "enumerationType");
            }
            object[] objArray = enumType.GetCustomAttributes(typeof (WbHelpAttribute), false);
            WbHelpAttribute attribute = null;
            if (objArray != null)
            {
                foreach (object obj2 in objArray)
                {
                    attribute = obj2 as WbHelpAttribute;
                    if (attribute != null)
                    {
                        break;
                    }
                }
            }
            if (attribute == null)
            {
                string name = enumType.Name;
                // Drops a leading E only when the next letter is uppercase: ETessellation becomes
                // Tessellation, while a name like Edge keeps its E.
                if (name.StartsWith("E") && (name.Length > 1) && char.IsUpper(name[1]))
                {
                    name = name.Substring(1);
                }
                // Description and title are built from the same name with different
                // ToSpacedCaseWithOptions flags.
                attribute = new WbHelpAttribute(StringCaseExtensions.ToSpacedCaseWithOptions(name, false, true, true),
                                                StringCaseExtensions.ToSpacedCaseWithOptions(name, true, false, true), true);
            }
            return attribute;
        }

        public static WbHelpAttribute HelpTitle(Enum value)
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            Type enumType = value.GetType();
            return HelpTitle(enumType);
        }

        /// <summary>
        /// Builds one pair per enum name and stores it at that name's index in Enum.GetNames, so
        /// the array follows that order. Returns null if no field matched any name.
        /// </summary>
        public static KeyValuePair<T, WbHelpAttribute>[] HelpValues<T>() where T : struct
        {
            Type type = typeof (T);
            if (type == null)
            {
                throw new ArgumentNullException();
            }
            if (!type.IsEnum)
            {
                throw new ArgumentException("Must be an enumeration", "T");
            }
            string[] strArray = Enum.GetNames(type);
            var pairArray = new KeyValuePair<T, WbHelpAttribute>[strArray.Length];
            // Any field whose name is not among the enum names matches no slot and is skipped.
            FieldInfo[] fields = type.GetFields();
            bool flag = false;
            if (fields != null)
            {
                foreach (FieldInfo info in fields)
                {
                    bool flag2 = false;
                    string name = info.Name;
                    object[] customAttributes = info.GetCustomAttributes(typeof (WbHelpAttribute), false);
                    foreach (object obj2 in customAttributes)
                    {
                        WbHelpAttribute attribute = obj2 as WbHelpAttribute;
                        if (attribute != null)
                        {
                            int index;
                            for (index = 0; index < strArray.Length; index++)
                            {
                                if (strArray[index] == name)
                                {
                                    if (attribute.NewTitle == null)
                                    {
                                        // Writes the derived title onto the fetched attribute
                                        // instance before it is stored in the pair.
                                        attribute.NewTitle = StringCaseExtensions.ToSpacedCase(name, true);
                                    }
                                    pairArray[index] = new KeyValuePair<T, WbHelpAttribute>((T) info.GetValue(null),
                                                                                            attribute);
                                    flag = true;
                                    flag2 = true;
                                    break;
                                }
                            }
                            // Only the first WbHelpAttribute on a field is considered, even when
                            // its field name matched no slot.
                            break;
                        }
                    }
                    // Undecorated member: the description is the spaced member name, a space, then
                    // the type's HelpTitle description, and the title is the spaced name.
                    if (!flag2)
                    {
                        // Recomputed for each undecorated field.
                        string str3 = HelpTitle(type).Description;
                        for (int i = 0; i < strArray.Length; i++)
                        {
                            if (strArray[i] == name)
                            {
                                pairArray[i] = new KeyValuePair<T, WbHelpAttribute>((T) info.GetValue(null),
                                                                                    new WbHelpAttribute(
                                                                                        StringCaseExtensions.ToSpacedCaseWithOptions(name, true,
                                                                                                          true, true) +
                                                                                        " " + str3,
                                                                                        StringCaseExtensions.ToSpacedCase(name, true),
                                                                                        true));
                                flag = true;
                                flag2 = true;
                                break;
                            }
                        }
                    }
                }
            }
            if (flag)
            {
                return pairArray;
            }
            return null;
        }

        /// <summary>
        /// Returns the first WbHelpAttribute on the member's field, with NewTitle filled from the
        /// name if missing. Otherwise it returns a new attribute that uses the raw member name as
        /// both description and title. value should be a defined member: for any other value
        /// Enum.GetName returns null and GetField throws.
        /// </summary>
        public static WbHelpAttribute HelpValue<T>(T value) where T : struct
        {
            Type enumType = typeof (T);
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("T");
            }
            string name = Enum.GetName(enumType, value);
            FieldInfo field = enumType.GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField);
            object[] customAttributes = field.GetCustomAttributes(typeof (WbHelpAttribute), false);
            foreach (object obj2 in customAttributes)
            {
                WbHelpAttribute attribute = obj2 as WbHelpAttribute;
                if (attribute != null)
                {
                    if (attribute.NewTitle == null)
                    {
                        attribute.NewTitle = StringCaseExtensions.ToSpacedCase(name, true);
                    }
                    return attribute;
                }
            }
            return new WbHelpAttribute(name, name, true);
        }

        // Properties
        public string Description { get; set; }

        /// <summary>
        /// Null until set; HelpValues and HelpValue assign it from the member name when it is
        /// missing.
        /// </summary>
        public string NewTitle { get; set; }

        public bool Show { get; set; }
    }
}
