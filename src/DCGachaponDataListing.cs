/*
 * Named List of gachapon data records, adding no members of its own.
 */
using System.Collections.Generic;

public class DCGachaponDataListing : List<DCGachaponData> {
}
