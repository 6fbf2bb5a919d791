/*
 * The way water flows across a tile as it opens: straight (U, D, L, R, each also ENCLOSED between
 * walls), diagonal round an inner or outer corner (UL, UR, DL, DR), or out from two corners.
 */
public enum FLOW_DIRECTION
{
	U,
	D,
	L,
	R,
	U_ENCLOSED,
	D_ENCLOSED,
	L_ENCLOSED,
	R_ENCLOSED,
	UL_INNER,
	UL_OUTER,
	UR_INNER,
	UR_OUTER,
	DL_INNER,
	DL_OUTER,
	DR_INNER,
	DR_OUTER,
	TOP_CORNERS,
	BOTTOM_CORNERS,
	LEFT_CORNERS,
	RIGHT_CORNERS,
}
