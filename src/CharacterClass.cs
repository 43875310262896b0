/*
 * Declares the Character enum, with host and girl, inside an otherwise empty class.
 */
using UnityEngine;

public class CharacterClass {
    public enum Character {host, girl};
}
