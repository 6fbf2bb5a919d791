/*
 * Marks a type whose instances BCAssetUtils.AddToArray skips when they are null.
 */
public interface NullCheckable
{
}
