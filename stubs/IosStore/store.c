/* Stands in for the iOS store plug-in (AppStore's [DllImport("__Internal")]): nothing can be bought here. */
typedef void (*send_message_fn)(const char *obj, const char *method, const char *msg);

static send_message_fn UnitySendMessage;

void SetSendMessage(send_message_fn fn) { UnitySendMessage = fn; }

void BuySomething(const char *pid, const char *obj, const char *fun, const char *val)
{
	if (UnitySendMessage)
		UnitySendMessage(obj, "GoOnFail", "");
}
