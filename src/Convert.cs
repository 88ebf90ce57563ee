/*
 * Maps between button types and bomb types in both directions. The three bomb kinds pair by name
 * and anything else becomes NULL.
 */
using System;

class Convert
{
    public static BombType convert(ButtonType buttonType)
    {
        switch (buttonType) {
            case ButtonType.BOMB: {
                return BombType.BOMB;
            }
            case ButtonType.DYNAMITE: {
                return BombType.DYNAMITE;
            }
            case ButtonType.POWDER: {
                return BombType.POWDER;
            }
            default: {
                return BombType.NULL;
            }
        }
    }

    /// <summary>
    /// Reverse of the method above, so a bomb type turned into a button and back returns unchanged
    /// for the three kinds.
    /// </summary>
    public static ButtonType convert(BombType bombType)
    {
        switch (bombType) {
            case BombType.BOMB: {
                return ButtonType.BOMB;
            }
            case BombType.DYNAMITE: {
                return ButtonType.DYNAMITE;
            }
            case BombType.POWDER: {
                return ButtonType.POWDER;
            }
            default: {
                return ButtonType.NULL;
            }
        }
    }
}
