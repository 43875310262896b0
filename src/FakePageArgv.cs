/*
 * Bundles sprites, strings and a page string into one object. The arrays are copied into new
 * arrays so they can be passed on as a single argument.
 */
using UnityEngine;

public class FakePageArgv
{
    public Sprite[] passingSprites;
    public string[] passingStrings;
    public string passingPageString;
    int i;

    public FakePageArgv(Sprite[] _psprites, string[] _pstrings,string _pstring)
    {
        // Each element is copied into a new array, so later writes to the caller's array slots do
        // not show up here. A null array throws on its Length.
        passingSprites = new Sprite[_psprites.Length];
        for (i = 0; i < _psprites.Length; i++)
        {
            passingSprites[i] = _psprites[i];
        }

        passingStrings = new string[_pstrings.Length];
        for (i = 0; i < _pstrings.Length; i++)
        {
            passingStrings[i] = _pstrings[i];
        }

        passingPageString = _pstring;
    }
}
