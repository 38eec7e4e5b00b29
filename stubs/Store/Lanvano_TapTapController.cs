// Stand-in for the store: no purchase can be made here, so OnPurchase and OnRestore answer unpaid. Only a test's own
// call to AnswerPaidForTest makes it answer paid.
public static class Lanvano_TapTapController
{
    static System.Action<bool> callback;
    static bool paid;

    public static void AnswerPaidForTest(bool value)
    {
        paid = value;
    }

    public static void RegistCallBack(System.Action<bool> onResult)
    {
        callback = onResult;
    }

    public static void OnPurchase()
    {
        callback(paid);
    }

    public static void OnRestore()
    {
        callback(paid);
    }
}
