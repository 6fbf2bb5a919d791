/*
 * Which animation a PUB (gachapon) plays when fired; uGachaponView creates the matching
 * DCGachaponAnimation. None plays no animation (a passive PUB).
 */
public enum GachaponAnimationCode
{
	None = 0,
	ShootSpikes,
	ShootPlunger,
	ShootBubbles,
	RainbowFish,
	LightOrb,
	Starfish,
	SamuraiSlash,
	ShurikenToss,
	Ink,
	ShootTomahawks,
}
