/*
 * Numbers the pawn kinds 1 through 17 in declared order, with None at 0 so that an unset field
 * reads as None.
 */
namespace DiceClient {
    public enum ePawn
    { 
        None = 0,
        Hellboy = 1,
        Wukong = 2,
        Pirate = 3,
        FrozenQueen = 4,
        Terminator = 5,
        Hacker = 6,
        InvisibleMan = 7,
        Falcon = 8,
        RobinHood = 9,
        HipHop = 10,
        Piero = 11,
        Poisonivy = 12,
        Spartan = 13,
        Werewolf = 14,
        Vampire = 15,
        Gang = 16,
        Commando = 17,
    }

}
