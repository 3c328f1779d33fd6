// Stand-in for FenveNor.Social's SMS access, a device feature: this machine sends no SMS.
namespace FenveNor.Social
{
    public static class Sms
    {
        public static bool canSendMessage() { return false; }
    }
}
