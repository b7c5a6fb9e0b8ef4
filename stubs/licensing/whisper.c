/* Stand-in for the product's native licensing module, Whisper.amd64.dll, which ships with the
   product and cannot be had here. It keeps the licence check in force: it finds no valid licence
   and refuses every licence. Exports and signatures as LicenseUtils.cs declares them. */
#include <stdint.h>
#include <stdio.h>

#define S_OK 0
#define E_FAIL ((int32_t)0x80004005)
#define NTE_BAD_SIGNATURE ((int32_t)0x80090006)
#define E_BUFFER_TOO_SMALL ((int32_t)0x80090028)

typedef struct {
   int32_t location;
   int32_t type;
   int64_t expiration; /* FILETIME, UTC */
} License;

typedef struct {
   License license;
   int32_t statusCode;
   const uint16_t *statusText;
} LicenseDetails;

typedef int32_t (*pfnListLicenses)(LicenseDetails *arr,int32_t length,void *pv);

/* Knows no valid licence: one callback with an empty array. */
int32_t listLicenses(pfnListLicenses pfn,void *pv) {
   LicenseDetails none[1];
   pfn(none,0,pv);
   return S_OK;
}

/* The 32 hex digits of /etc/machine-id, as 32 bytes. */
int32_t getMachineId(uint8_t *bytes,int32_t *length) {
   if(*length<32){
      *length=32;
      return E_BUFFER_TOO_SMALL;
   }
   FILE *f=fopen("/etc/machine-id","rb");
   if(!f)
      return E_FAIL;
   size_t n=fread(bytes,1,32,f);
   fclose(f);
   if(n!=32)
      return E_FAIL;
   *length=32;
   return S_OK;
}

/* The licence check stays in force: no input passes it. */
int32_t validateLicense(const uint8_t *bytes,int32_t length) {
   (void)bytes;
   (void)length;
   return NTE_BAD_SIGNATURE;
}
