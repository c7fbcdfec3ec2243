/*
 * Converts a string to an enum member by exact, case-sensitive name, returning defaultValue when
 * no member matches.
 */
using System;

public static class CEnum {
    public static TEnum ToEnum<TEnum>(string strEnumValue, TEnum defaultValue) {
        if (!Enum.IsDefined(typeof(TEnum), strEnumValue)) {
            return defaultValue;
        }
        return (TEnum) Enum.Parse(typeof(TEnum), strEnumValue);
    }
}
