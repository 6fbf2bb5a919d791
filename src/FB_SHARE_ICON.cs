/// <summary>
/// The icon a share popup shows: one per chapter (CHAPTER_n, chapters 1 to 5 as named by
/// FBSharePopup.GetChapterName), a perfect chapter, and a beaten friend's high score.
/// </summary>
public enum FB_SHARE_ICON
{
	PERFECT_CHAPTER,
	HIGHSCORE_DEFEATED,
	CHAPTER_1,
	CHAPTER_2,
	CHAPTER_3,
	CHAPTER_4,
	CHAPTER_5
}
