// Stand-in for the ad SDK's load result.
public enum AdsLoadState
{
    Loaded,
    Failed
}
