/*
 * Named list of quest data that adds nothing to List.
 */
using System.Collections.Generic;

public class DCQuestDataList : List<DCQuestData> {

}
