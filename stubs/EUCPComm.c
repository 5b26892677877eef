/* Stand-in for EUCPComm.dll and the SMS gateway server behind it (通道二), which cannot be had here.
 * Built by src/KmSendConfig.csproj into the output folder as EUCPComm.dll. Its state is kept in two
 * plain files in the working directory, which a run or a test writes first, one entry a line:
 *     ym_serials.txt   serial password balance registered(0/1)
 *     ym_cards.txt     card password amount used(0/1)
 * Answers are the codes YM.Message names (1 is success). */
#include <stdio.h>
#include <string.h>

#define SERIALS "ym_serials.txt"
#define CARDS "ym_cards.txt"
#define MAX_ENTRIES 256

struct entry {
	char key[64], password[64];
	double amount;
	int flag;
};

struct table {
	const char *file;
	struct entry entries[MAX_ENTRIES];
	int count;
};

static struct table serials = { SERIALS }, cards = { CARDS };

static void load(struct table *t)
{
	FILE *f = fopen(t->file, "r");
	t->count = 0;
	if (!f)
		return;
	while (t->count < MAX_ENTRIES) {
		struct entry *e = &t->entries[t->count];
		if (fscanf(f, "%63s %63s %lf %d", e->key, e->password, &e->amount, &e->flag) != 4)
			break;
		t->count++;
	}
	fclose(f);
}

static void save(struct table *t)
{
	FILE *f = fopen(t->file, "w");
	int i;
	if (!f)
		return;
	for (i = 0; i < t->count; i++)
		fprintf(f, "%s %s %g %d\n", t->entries[i].key, t->entries[i].password,
			t->entries[i].amount, t->entries[i].flag);
	fclose(f);
}

/* The entry of this key, read afresh from the table's file, or NULL for an empty or unknown key. */
static struct entry *find(struct table *t, const char *key)
{
	int i;
	load(t);
	for (i = 0; key && key[0] && i < t->count; i++)
		if (strcmp(t->entries[i].key, key) == 0)
			return &t->entries[i];
	return NULL;
}

int Register(const char *sn, const char *pwd, const char *entname, const char *linkman,
	     const char *phone, const char *mobile, const char *email, const char *fax,
	     const char *address, const char *postcode)
{
	struct entry *e = find(&serials, sn);
	if (!e)
		return 100;
	if (!pwd || strcmp(e->password, pwd) != 0)
		return 0;
	e->flag = 1;
	save(&serials);
	return 1;
}

int UnRegister(const char *sn)
{
	struct entry *e = find(&serials, sn);
	if (!e)
		return 100;
	e->flag = 0;
	save(&serials);
	return 1;
}

int GetBalance(const char *sn, char *balance)
{
	struct entry *e = find(&serials, sn);
	if (!e)
		return 100;
	if (!e->flag)
		return 0;
	snprintf(balance, 10, "%gK", e->amount);
	return 1;
}

int ChargeUp(const char *sn, const char *card, const char *pass)
{
	struct entry *c = find(&cards, card), *e;
	if (!c || c->flag || !pass || strcmp(c->password, pass) != 0)
		return 106;
	e = find(&serials, sn);
	if (!e)
		return 100;
	e->amount += c->amount;
	c->flag = 1;
	save(&serials);
	save(&cards);
	return 1;
}

int RegistryPwdUpd(const char *sn, const char *oldpwd, const char *newpwd)
{
	struct entry *e;
	if (!oldpwd || !oldpwd[0] || !newpwd || !newpwd[0])
		return 113;
	e = find(&serials, sn);
	if (!e)
		return 100;
	if (strcmp(e->password, oldpwd) != 0)
		return 0;
	snprintf(e->password, sizeof e->password, "%s", newpwd);
	save(&serials);
	return 1;
}
