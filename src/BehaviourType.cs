/*
 * What a removal behaviour removes: the matched tiles, or the targets of a bomb.
 */
public enum BehaviourType
{
	MATCH,
	BOMB,
}
