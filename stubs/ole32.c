/* Stand-in for the host, not the real thing: Windows COM's activation call (CoCreateInstance) and the
 * door hatch's own component, a device, written from this project's interfaces alone. Built as
 * libole32.so, which Mono loads for `new CoUserDoorHatchClass()` when LD_LIBRARY_PATH names its folder.
 * SetControlAllowed is the device's side, which only a test calls. */
#include <stddef.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { void **vtbl; } Unknown;	/* any interface pointer */

#define S_OK			0
#define E_NOTIMPL		((HRESULT)0x80004001)
#define E_NOINTERFACE		((HRESULT)0x80004002)
#define REGDB_E_CLASSNOTREG	((HRESULT)0x80040154)
#define CONNECT_E_NOCONNECTION	((HRESULT)0x80040200)
#define CONNECT_E_ADVISELIMIT	((HRESULT)0x80040201)
#define E_NOT_ALLOWED		((HRESULT)0x8004FFFF)
#define E_WAIT_TIMEOUT		((HRESULT)0x80050006)
#define MAX_SINKS		16

enum { Open = 1, Opening = 2, Closed = 3, Closing = 4 };	/* enHatchState */
enum { StateChanged = 3, IsControlAllowedChanged = 4 };	/* IUserDoorHatchEvents' slots */

static const GUID CLSID_CoUserDoorHatch = {0xD294119B, 0x6254, 0x465B, {0x86, 0x17, 0xA5, 0x89, 0xB1, 0xFA, 0x22, 0x14}};
static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46}};
static const GUID IID_IUserDoorHatch = {0xE686A1B6, 0x787D, 0x49F6, {0xA5, 0x2E, 0x57, 0x8D, 0x39, 0x11, 0xF8, 0x2B}};
static const GUID IID_IConnectionPointContainer = {0xB196B284, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};
static const GUID IID_IConnectionPoint = {0xB196B286, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};
static const GUID IID_IUserDoorHatchEvents = {0x6DD49083, 0x96BA, 0x4A90, {0x94, 0xDC, 0x04, 0x49, 0x21, 0x4C, 0x20, 0x23}};

/* One object, three interfaces: each interface pointer points at its own vtable field. */
typedef struct
{
	void **hatch, **container, **point;
	uint32_t refs;
	int32_t state, allowed;
	Unknown *sinks[MAX_SINKS];	/* the sink of cookie n stands at n - 1 */
} Hatch;

#define FROM(p, field) ((Hatch *)((char *)(p) - offsetof(Hatch, field)))

static int Same(const GUID *a, const GUID *b) { return memcmp(a, b, sizeof(GUID)) == 0; }
static HRESULT CallQueryInterface(Unknown *p, const GUID *iid, void **out) { return ((HRESULT (*)(Unknown *, const GUID *, void **))p->vtbl[0])(p, iid, out); }
static uint32_t CallRelease(Unknown *p) { return ((uint32_t (*)(Unknown *))p->vtbl[2])(p); }

static uint32_t AddRef(Hatch *h) { return __atomic_add_fetch(&h->refs, 1, __ATOMIC_SEQ_CST); }

static HRESULT Query(Hatch *h, const GUID *iid, void **out)
{
	if(Same(iid, &IID_IUnknown) || Same(iid, &IID_IUserDoorHatch)) *out = &h->hatch;
	else if(Same(iid, &IID_IConnectionPointContainer)) *out = &h->container;
	else if(Same(iid, &IID_IConnectionPoint)) *out = &h->point;
	else { *out = NULL; return E_NOINTERFACE; }
	AddRef(h);
	return S_OK;
}

static uint32_t Release(Hatch *h)
{
	uint32_t refs = __atomic_sub_fetch(&h->refs, 1, __ATOMIC_SEQ_CST);
	if(refs == 0)
	{
		for(int i = 0; i < MAX_SINKS; i++) if(h->sinks[i]) CallRelease(h->sinks[i]);
		free(h);
	}
	return refs;
}

#define IUNKNOWN(field) \
	static HRESULT field##QueryInterface(void *p, const GUID *iid, void **out) { return Query(FROM(p, field), iid, out); } \
	static uint32_t field##AddRef(void *p) { return AddRef(FROM(p, field)); } \
	static uint32_t field##Release(void *p) { return Release(FROM(p, field)); }
IUNKNOWN(hatch)
IUNKNOWN(container)
IUNKNOWN(point)

static HRESULT NotImplemented(void *p) { (void)p; return E_NOTIMPL; }

static void Notify(Hatch *h, int slot, int32_t value)
{
	for(int i = 0; i < MAX_SINKS; i++)
		if(h->sinks[i]) ((HRESULT (*)(Unknown *, int32_t))h->sinks[i]->vtbl[slot])(h->sinks[i], value);
}

/* IUserDoorHatch: Start moves the hatch on its way towards target; Wait lets it arrive. */
static HRESULT Start(void *p, int32_t moving, int32_t target)
{
	Hatch *h = FROM(p, hatch);
	if(!h->allowed) return E_NOT_ALLOWED;
	if(h->state != moving && h->state != target) Notify(h, StateChanged, h->state = moving);
	return S_OK;
}

static HRESULT Wait(void *p, int32_t moving, int32_t target)
{
	Hatch *h = FROM(p, hatch);
	if(h->state == moving) Notify(h, StateChanged, h->state = target);
	return h->state == target ? S_OK : E_WAIT_TIMEOUT;
}

static HRESULT StartOpen(void *p) { return Start(p, Opening, Open); }
static HRESULT WaitForOpened(void *p) { return Wait(p, Opening, Open); }
static HRESULT StartClose(void *p) { return Start(p, Closing, Closed); }
static HRESULT WaitForClosed(void *p) { return Wait(p, Closing, Closed); }

/* IConnectionPointContainer and IConnectionPoint */
static HRESULT FindConnectionPoint(void *p, const GUID *iid, void **out)
{
	if(!Same(iid, &IID_IUserDoorHatchEvents)) { *out = NULL; return CONNECT_E_NOCONNECTION; }
	return Query(FROM(p, container), &IID_IConnectionPoint, out);
}

static HRESULT Advise(void *p, Unknown *sink, uint32_t *cookie)
{
	Hatch *h = FROM(p, point);
	*cookie = 0;
	for(int i = 0; i < MAX_SINKS; i++)
	{
		if(h->sinks[i]) continue;
		HRESULT hr = CallQueryInterface(sink, &IID_IUserDoorHatchEvents, (void **)&h->sinks[i]);
		if(hr == S_OK) *cookie = i + 1;
		return hr;
	}
	return CONNECT_E_ADVISELIMIT;
}

static HRESULT Unadvise(void *p, uint32_t cookie)
{
	Hatch *h = FROM(p, point);
	if(cookie - 1 >= MAX_SINKS || !h->sinks[cookie - 1]) return CONNECT_E_NOCONNECTION;
	Unknown *sink = h->sinks[cookie - 1];
	h->sinks[cookie - 1] = NULL;
	CallRelease(sink);
	return S_OK;
}

static void *hatchVtbl[] = {hatchQueryInterface, hatchAddRef, hatchRelease, StartOpen, WaitForOpened, StartClose, WaitForClosed};
static void *containerVtbl[] = {containerQueryInterface, containerAddRef, containerRelease, NotImplemented, FindConnectionPoint};
static void *pointVtbl[] = {pointQueryInterface, pointAddRef, pointRelease, NotImplemented, NotImplemented, Advise, Unadvise, NotImplemented};

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out)
{
	(void)outer; (void)context;
	*out = NULL;
	if(!Same(clsid, &CLSID_CoUserDoorHatch)) return REGDB_E_CLASSNOTREG;
	Hatch *h = calloc(1, sizeof(Hatch));
	h->hatch = hatchVtbl; h->container = containerVtbl; h->point = pointVtbl;
	h->refs = 1; h->state = Closed; h->allowed = 1;
	HRESULT hr = Query(h, iid, out);
	Release(h);
	return hr;
}

/* hatch: the object's IUnknown pointer, as Marshal.GetIUnknownForObject gives it. */
void SetControlAllowed(void *hatch, int32_t allowed)
{
	Hatch *h = FROM(hatch, hatch);
	allowed = allowed != 0;
	if(h->allowed != allowed) Notify(h, IsControlAllowedChanged, h->allowed = allowed);
}
