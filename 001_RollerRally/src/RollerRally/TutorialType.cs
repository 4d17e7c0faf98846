/*
 * Enumerates tutorial kinds; Auto is value zero and None is declared last.
 */
namespace RollerRally
{
    public enum TutorialType
    {
        Auto,
        Jump,
        JumpHigh,
        AirJump,
        GetUp,
        LR,
        Swing,
        Boost,
        Teleport,
        Reborn,
        More,
        None,
    }
}
