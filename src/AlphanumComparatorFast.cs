/*
 * Orders strings naturally by splitting each into alternating runs of digits and non-digits and
 * comparing the runs pair by pair, so "file2" sorts before "file10" because the digit runs 2 and
 * 10 are compared as numbers. If either argument is not a string, the pair compares as equal.
 */
using System.Collections;

public class AlphanumComparatorFast : IComparer
{
    public int Compare(object x, object y)
    {
        string first = x as string;
        if (first == null)
            return 0;

        string second = y as string;
        if (second == null)
            return 0;

        int firstLength = first.Length;
        int secondLength = second.Length;
        int firstMarker = 0;
        int secondMarker = 0;

        while (firstMarker < firstLength && secondMarker < secondLength)
        {
            char firstChar = first[firstMarker];
            char secondChar = second[secondMarker];

            // Collect the next run of digits or non-digits from each string
            char[] firstChunk = new char[firstLength];
            int firstCount = 0;
            char[] secondChunk = new char[secondLength];
            int secondCount = 0;

            // The do-while always takes at least one character, then keeps taking characters while
            // each one's digit-ness matches the run's first character; for "ab12" it gathers "ab"
            // and leaves the marker on '1'.
            do
            {
                firstChunk[firstCount++] = firstChar;
                firstMarker++;

                if (firstMarker >= firstLength)
                    break;

                firstChar = first[firstMarker];
            } while (char.IsDigit(firstChar) == char.IsDigit(firstChunk[0]));

            do
            {
                secondChunk[secondCount++] = secondChar;
                secondMarker++;

                if (secondMarker >= secondLength)
                    break;

                secondChar = second[secondMarker];
            } while (char.IsDigit(secondChar) == char.IsDigit(secondChunk[0]));

            string firstText = new string(firstChunk);
            string secondText = new string(secondChunk);

            int result;
            if (char.IsDigit(firstChunk[0]) && char.IsDigit(secondChunk[0]))
            {
                // Leading zeros are trimmed so equal values tie: "007" and "7" both become "7". A
                // shorter trimmed run is a smaller number, so length decides first and ordinal
                // comparison only breaks ties between runs of equal length, with no integer
                // parsing that could overflow.
                string firstNumber = new string(firstChunk, 0, firstCount).TrimStart('0');
                string secondNumber = new string(secondChunk, 0, secondCount).TrimStart('0');
                result = firstNumber.Length.CompareTo(secondNumber.Length);
                if (result == 0)
                    result = string.CompareOrdinal(firstNumber, secondNumber);
            }
            else
            {
                result = firstText.CompareTo(secondText);
            }

            if (result != 0)
                return result;
        }

        // When every compared run pair was equal, the shorter string sorts first; "img" against
        // "img1" gives 3 - 4, a negative result.
        return firstLength - secondLength;
    }
}
