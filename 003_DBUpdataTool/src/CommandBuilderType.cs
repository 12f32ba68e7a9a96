/*
 * Bit flags for data adapter commands to build; All (15) sets all four bits.
 */
using System;

namespace DBUpdataTool
{
    [Flags]
    public enum CommandBuilderType {
        None = 0,
        SelectCommand = 1 << 0,
        InsertCommand = 1 << 1,
        UpdateCommand = 1 << 2,
        DeleteCommand = 1 << 3,
        All = 15
    }

}
