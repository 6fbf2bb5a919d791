/*
 * Base of the DiggyCubes flow states (DCBaseState holds all their behaviour).
 */
public abstract class DiggyState
{
}
