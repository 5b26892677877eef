/* Stand-in for JL_ISP.dll and the SMS gateway server behind it (通道一), which cannot be had here.
 * Built by src/KmSendConfig.csproj into the output folder as JL_ISP.dll. The gateway's accounts are
 * kept in jl_accounts.txt in the working directory, one a line:
 *     TjlId:username password balance price type regdate denydate
 * (type 1 正式, 2 停用, 3 测试, 4 模拟测试; dates as YYYY-MM-DD). A run or a test writes it first.
 * Answers are the codes JL.Message names. Only this machine is reached (127.0.0.1 / localhost). */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <time.h>

#define ACCOUNTS "jl_accounts.txt"
#define MAX_ACCOUNTS 256
#define MAX_HANDLES 64

struct account {
	char login[128], password[64], regdate[20], denydate[20];
	float balance, price;
	int type;
};

static struct account accounts[MAX_ACCOUNTS];
static int count;
static char handles[MAX_HANDLES][128];	/* login name of each handle; empty when logged out */

static void load(void)
{
	FILE *f = fopen(ACCOUNTS, "r");
	count = 0;
	if (!f)
		return;
	while (count < MAX_ACCOUNTS) {
		struct account *a = &accounts[count];
		if (fscanf(f, "%127s %63s %f %f %d %19s %19s", a->login, a->password, &a->balance,
			   &a->price, &a->type, a->regdate, a->denydate) != 7)
			break;
		count++;
	}
	fclose(f);
}

static void save(void)
{
	FILE *f = fopen(ACCOUNTS, "w");
	int i;
	if (!f)
		return;
	for (i = 0; i < count; i++)
		fprintf(f, "%s %s %g %g %d %s %s\n", accounts[i].login, accounts[i].password,
			accounts[i].balance, accounts[i].price, accounts[i].type, accounts[i].regdate,
			accounts[i].denydate);
	fclose(f);
}

static struct account *find(const char *login)
{
	int i;
	load();
	for (i = 0; login && i < count; i++)
		if (strcmp(accounts[i].login, login) == 0)
			return &accounts[i];
	return NULL;
}

/* The account logged in under this handle, or NULL. */
static struct account *session(intptr_t handle)
{
	if (handle <= 0 || handle > MAX_HANDLES || handles[handle - 1][0] == '\0')
		return NULL;
	return find(handles[handle - 1]);
}

int JL_HTTPLogin(const char *host, int port, const char *user, const char *password,
		 const char *regcode, intptr_t *handle)
{
	struct account *a;
	char today[20];
	time_t now = time(NULL);
	int i;
	if (!host || (strcmp(host, "127.0.0.1") != 0 && strcmp(host, "localhost") != 0))
		return -11;
	if (!regcode || regcode[0] == '\0')
		return -3;
	a = find(user);
	if (!a || !password || strcmp(a->password, password) != 0)
		return -2;
	if (a->type == 2)
		return -4;
	strftime(today, sizeof today, "%Y-%m-%d", localtime(&now));
	if (strcmp(a->denydate, today) < 0)
		return -6;
	for (i = 0; i < MAX_HANDLES && handles[i][0] != '\0'; i++)
		;
	if (i == MAX_HANDLES)
		return -16;
	snprintf(handles[i], sizeof handles[i], "%s", a->login);
	*handle = i + 1;
	return 2;
}

int JL_Logout(intptr_t handle)
{
	if (!session(handle))
		return -12;
	handles[handle - 1][0] = '\0';
	return 0;
}

int JL_GetAccountBalance(intptr_t handle, float *balance)
{
	struct account *a = session(handle);
	if (!a)
		return -12;
	*balance = a->balance;
	return 0;
}

int JL_GetAccountPrice(intptr_t handle, float *price)
{
	struct account *a = session(handle);
	if (!a)
		return -12;
	*price = a->price;
	return 0;
}

int JL_GetAccountType(intptr_t handle, int *type)
{
	struct account *a = session(handle);
	if (!a)
		return -12;
	*type = a->type;
	return 0;
}

int JL_GetAccountRegTime(intptr_t handle, char *date)
{
	struct account *a = session(handle);
	if (!a)
		return -12;
	strcpy(date, a->regdate);
	return 0;
}

int JL_GetAccountDenyTime(intptr_t handle, char *date)
{
	struct account *a = session(handle);
	if (!a)
		return -12;
	strcpy(date, a->denydate);
	return 0;
}

int JL_ModifyPassword(intptr_t handle, const char *password)
{
	struct account *a = session(handle);
	if (!a)
		return -12;
	snprintf(a->password, sizeof a->password, "%s", password ? password : "");
	save();
	return 0;
}
