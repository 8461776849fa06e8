/*
 * Type tags, numbered from 1, for SimpleJSON's binary encoding.
 */
using System;

namespace SimpleJSON {
    public enum JSONBinaryTag {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }

}
