/*
 * Declares an internal SaveMessages class that has no members and no behavior.
 */
using System;
using WelneLix.Converter;
namespace WelneLix.Converter
{
    class SaveMessages

    {
    }
}
