/* Stand-in for the iOS StoreKit natives that IOSIAP reaches through DllImport("__Internal").
 * Billing is not rebuilt: no product is ever available and BuyProduct buys nothing. */
#include <stdio.h>

void TestMsg(void) { }

void TestSendString(const char *s) { (void)s; }

void TestGetString(void) { }

void InitIAPManager(void) { }

int IsProductAvailable(void) { return 0; }

void RequstProductInfo(const char *s) { (void)s; }

void BuyProduct(const char *s)
{
    fprintf(stderr, "[StoreKit stand-in] %s: purchase not available\n", s ? s : "");
}
