/*
 * The area a PUB (gachapon) acts on at its current level. None (0) is a passive PUB that is never
 * fired at the board; the others choose the targetting system in DCGachapon.
 */
public enum GachaponTargetType
{
	None = 0,
	OneByOne,
	OneByTwo,
	OneByThree,
	OneByFour,
	OneByFive,
	OneBySix,
	Column,
	TwoByOne,
	ThreeByOne,
	ThreeByTwo,
	FourByOne,
	FiveByOne,
	SixByOne,
	SevenByOne,
	Row,
	TwoByTwo,
	CubeCluster,
	TripleColumn,
	TripleRow,
	ThreeByThree,
	FourByFour,
	EntireBoard,
	TwoByThree,
	FiveByFour,
	FiveByFive,
	AllCubesOfSelectedType,
}
