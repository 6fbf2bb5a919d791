/*
 * A single ad provider that exposes readiness flags, an Init with optional test mode, and a Show
 * that reports its result through a callback.
 */
using System;

public interface IAdvertisingService
{
	bool IsInitialized { get; }
	bool IsSupported { get; }
	bool IsShowing { get; }
	bool AllowPrecache { get; }
	void Init(bool testMode = false);
	void Show(Action<AdvertisingHandler.AdShowResult> onCompleted);
	void Dispose();
}
