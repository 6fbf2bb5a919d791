/*
 * How rare a PUB (gachapon) is; the egg hatching screen names a new PUB after it.
 */
public enum GachaponRarity
{
	Common,
	Rare,
	Super,
}
