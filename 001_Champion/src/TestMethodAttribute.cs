/*
 * Declares an empty attribute with no members for marking methods.
 */
using System;

public class TestMethodAttribute : Attribute
{
}
