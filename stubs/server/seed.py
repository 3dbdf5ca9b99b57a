# Stands in for the back office: writes the files the office puts on its servers for the tablet
# (settings.dat on the web server; the tablet's .dat, reference lists, today's work orders on SFTP).
# Usage: seed.py SFTP_DIR HTTP_DIR HOST PORT USER PASSWORD   (SFTP_DIR is the folder seen as /SFTP)
import base64, datetime, os, subprocess, sys
from xml.sax.saxutils import escape

MC = "MC01"
SERVER_KEY = "Kx7pQ2mV9tR4wZ8b"   # line 1 of settings.dat (AES-128 key, UTF-8)
TABLET_KEY = "Hd3sN6yF1cL5gJ0e"   # line 1 of <DeviceID>.dat
TIMEOUT = "10"
APP_SETTINGS_PASSWORD = "4321"
DEVICE_FOLDER, UPLOAD_FOLDER, DOWNLOAD_FOLDER = "/SFTP/devices", "/SFTP/Upload", "/SFTP/Download"
MONTEUR = ["MC01", "Pieter de Vries", "CO-VAK 2023-04817", "Testo", "310 II", "63840117"]


def device_id():
    return os.environ.get("ANDROID_ID") or open("/etc/machine-id").read().strip()[:16]


def encrypt(key, text):
    """As AesOperation.EncryptString: AES-CBC, PKCS7, zero IV, UTF-8 key and text, base64."""
    try:
        from cryptography.hazmat.primitives import padding
        from cryptography.hazmat.primitives.ciphers import Cipher, algorithms, modes
        p = padding.PKCS7(128).padder()
        data = p.update(text.encode()) + p.finalize()
        enc = Cipher(algorithms.AES(key.encode()), modes.CBC(bytes(16))).encryptor()
        return base64.b64encode(enc.update(data) + enc.finalize()).decode()
    except ImportError:
        bits = len(key.encode()) * 8
        return subprocess.run(["openssl", "enc", f"-aes-{bits}-cbc", "-K", key.encode().hex(), "-iv", "0" * 32, "-base64", "-A"],
                              input=text.encode(), capture_output=True, check=True).stdout.decode()


# Columns: (name, type, default). Types: int str dec bool date bin. Default "auto" = auto-increment
# primary key; "key" = primary key; None = may be empty (DBNull); anything else = default value.
XSD_TYPES = dict(int="xs:int", str="xs:string", dec="xs:decimal", bool="xs:boolean", date="xs:dateTime", bin="xs:base64Binary")


def cols(spec):
    out = []
    for item in spec.split():
        name, _, rest = item.partition(":")
        typ, _, default = rest.partition("=")
        out.append((name, typ, default.replace("_", " ") if "=" in rest else None))
    return out


YESNO = ("GemetenCOPPMBijVollastVeilig LuchtToeAfvoerOpeningenAanwezig OpstellingsruimteConformVoorschrift "
         "ToestelMontageConformVoorschrift RookAfvLuchtToevGecontroleerdEnOK UitmondingVerdunningsfactorGecontroleerd "
         "GasdichtheidBinneninstVoldoet GasleidingGecontroleerd AfregelwaardenVoldoenVoorschriftFabrikant "
         "COwaardenInRookgasVoldoenWettelijkeEisen WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt "
         "OnderdrukInRookgasafvoerIsVoldoende GemetenCOWaardeEindcontroleLager5PPM COMelderCorrectGeplaatst "
         "COMelderGeadviseerd GasdichtheidBinneninstVoldoetEindControle OnderhoudskrtRptBGstellingAangebracht "
         "GebrHandlAanwInstructieGegeven OntbrekenHandleidingGemeld InstallatieGoedgekeurd").split()
DECIMALS = ("GemetenCOPPMBijVollast DrukvalBinneninstMbar3Min O2PercentageVollast CO2PercentageVollast COPPMVollast "
            "O2PercentageLaaglast CO2PercentageLaaglast COPPMLaaglast BranderdrukmBarVollast BranderdrukmBarLaaglast "
            "GemetenCOWaardePPMEindcontrole").split()

WERKORDER_COLS = cols(
    "woID:int=auto plnID:int=0 MonteurCode:str= woDatum:date woSoort:str=SO woGeplandeTijd:str= "
    "woWerkzaamheden:str= woTypeWerkzaamheden:str=Preventief_onderhoud woVoldaanPer:int=0 "
    "woNietThuis:bool=false woGereed:bool=false BetaalwijzeID:int=0 KlantID:int=0 KlantNaam:str= "
    "KlantStraatnaam:str= KlantHuisnummer:int=0 KlantHuisnummerToevoeging:str= KlantPostcode:str= "
    "KlantWoonplaats:str= KlantEmailadres:str= KlantContactpersoon:str= KlantTelefoonnummer1Oms:str= "
    "KlantTelefoonnummer1:str= KlantTelefoonnummer2Oms:str= KlantTelefoonnummer2:str= "
    "KlantTelefoonnummer3Oms:str= KlantTelefoonnummer3:str= KlantNotitie:str= mrkID:int TypeID:int Type:str "
    "Serienummer:str Bouwjaar:int DatumGeplaatst1eIngebruikstelling:date PinCodeQRSticker:str "
    "ToestelnummerQRSticker:str ToestelNotitie:str OpstellingsRuimteNotitie:str OpmerkingControleGasBinnenInst:str "
    "OpmerkingenEindControle:str HandtekeningKlant:bin HandtekeningMonteur:bin RapportagePer:str VervolgActie:str "
    "FormCompleteFlag:str") + [(c, "str", None) for c in YESNO] + [(c, "dec", None) for c in DECIMALS]

TABLES = {  # file stem: (table name, columns)
    "merken": ("Merken", cols("MerkID:int=auto MerkNaam:str")),
    "merktype": ("MerkType", cols("TypeID:int=auto MerkID:int=0 TypeNaam:str")),
    "artikelen": ("Artikelen", cols("ArtikelID:int=auto ArtikelOmschrijving:str= ArtikelVerkoopPrijsInclBTW:dec=0 ArtikelStandaardAantal:dec=1")),
    "betaalwijze": ("Betaalwijze", cols("BetaalwijzeID:int=key BetaalwijzeOmschrijving:str")),
    "verzendwijze": ("Verzendwijze", cols("VerzendwijzeID:int=key VerzendwijzeOmschrijving:str")),
    "wosoort": ("Werkordersoort", cols("woSoortID:int=key woSoortOmschrijving:str")),
    "abonnement": ("Abonnement", cols("AbonnementID:int=key AbonnementOmschrijving:str= AbonnementPrijs:dec=0")),
    "klanten": ("Klanten", cols(
        "KlantID:int=auto KlantNaam:str= KlantStraatnaam:str= KlantHuisnummer:int=0 KlantHuisnummerToevoeging:str= "
        "KlantPostcode:str= KlantWoonplaats:str= KlantEmailadres:str= KlantContactpersoon:str= "
        "KlantTelNummer1Oms:str= KlantTelNummer1:str= KlantTelNummer2Oms:str= KlantTelNummer2:str= "
        "KlantTelNummer3Oms:str= KlantTelNummer3:str=")),
    "werkorder": ("Werkorders", WERKORDER_COLS),
    "werkorderkosten": ("WerkorderKosten", cols("ID:int=auto WOID:int=0 Omschrijving:str Aantal:dec Bedrag:dec Totaal:dec")),
    "werkorderfoto": ("WerkorderFotos", cols("ID:int=auto woID:int=0 woFotoOmschrijving:str woFotoImage:bin")),
}

ROWS = {
    "merken": [(1, "Atag"), (2, "AWB"), (3, "Bosch"), (4, "Daalderop"), (5, "Intergas"), (6, "Nefit"),
               (7, "Remeha"), (8, "Vaillant"), (9, "Viessmann"), (10, "Itho Daalderop")],
    "merktype": [(1, 1, "iC Economiser 27"), (2, 1, "i36C"), (3, 3, "Condens 2300i W"), (4, 5, "Kombi Kompakt HRE 28/24"),
                 (5, 5, "Xtreme 36"), (6, 6, "TrendLine HRC 30"), (7, 6, "ProLine NxT HRC 30"), (8, 7, "Avanta Ace 28c"),
                 (9, 7, "Calenta Ace 40c"), (10, 7, "Tzerra Ace 28c"), (11, 8, "ecoTEC plus VHR 30/5"), (12, 9, "Vitodens 100-W")],
    "artikelen": [(1, "Uurloon", "60.00", "1"), (2, "Voorrijkosten zonder abonnement", "50.00", "1"),
                  (3, "Voorrijkosten met Comfort abonnement", "33.00", "1"), (4, "Ontstekingselektrode", "18.50", "1"),
                  (5, "Thermokoppel", "24.95", "1"), (6, "Vulkraan 1/2\"", "12.75", "1"),
                  (7, "Expansievat 18 liter", "64.00", "1"), (8, "Overstortventiel 3 bar", "19.95", "1"),
                  (9, "Sifon cv-ketel", "27.50", "1"), (10, "CO-melder", "34.95", "1")],
    "betaalwijze": [(1, "Pin"), (2, "Contant"), (3, "Op rekening"), (4, "Via abonnement")],
    "verzendwijze": [(1, "Email"), (2, "Post")],
    "wosoort": [(1, "Onderhoud"), (2, "Storing/Onderhoud"), (3, "Inbedrijfstelling")],
    "abonnement": [(1, "Geen abonnement", "0.00"), (2, "Basis onderhoudsabonnement", "8.50"),
                   (3, "Comfort abonnement", "12.95"), (4, "Comfort Plus abonnement", "17.50")],
    "klanten": [
        (101, "J. Jansen", "Kerkstraat", 12, "", "3511 LX", "Utrecht", "j.jansen@example.nl", "Jan Jansen",
         "Mobiel", "06-12345678", "Vast", "030-2345678", "", ""),
        (102, "Fam. de Boer", "Molenweg", 7, "A", "3731 CK", "De Bilt", "deboer@example.nl", "Anneke de Boer",
         "Mobiel", "06-23456789", "", "", "", ""),
        (103, "Bakkerij Van Dijk", "Dorpsstraat", 45, "", "3732 HJ", "De Bilt", "info@bakkerijvandijk.example.nl",
         "Henk van Dijk", "Winkel", "030-2201234", "Mobiel", "06-34567890", "", ""),
        (104, "M. Visser", "Lindenlaan", 3, "bis", "3705 GB", "Zeist", "m.visser@example.nl", "Marloes Visser",
         "Mobiel", "06-45678901", "", "", "", ""),
        (105, "S. Bakker", "Stationsweg", 88, "", "3972 KG", "Driebergen-Rijsenburg", "", "Sander Bakker",
         "Vast", "0343-512345", "", "", "", ""),
    ],
}
for stem in ROWS:
    names = [c[0] for c in TABLES[stem][1]]
    ROWS[stem] = [dict(zip(names, r)) for r in ROWS[stem]]


def werkorders(day):
    d = day.isoformat()
    common = dict(MonteurCode=MC, woDatum=f"{d}T07:30:00", BetaalwijzeID=4, woVoldaanPer=4)
    return [
        dict(common, woID=1, plnID=40210, woSoort="OH", woGeplandeTijd="08:00 - 09:00",
             woWerkzaamheden="Jaarlijks onderhoud cv-ketel", KlantID=101, KlantNaam="J. Jansen", KlantStraatnaam="Kerkstraat",
             KlantHuisnummer=12, KlantPostcode="3511 LX", KlantWoonplaats="Utrecht", KlantEmailadres="j.jansen@example.nl",
             KlantContactpersoon="Jan Jansen", KlantTelefoonnummer1Oms="Mobiel", KlantTelefoonnummer1="06-12345678",
             mrkID=5, TypeID=4, Type="Kombi Kompakt HRE 28/24", Serienummer="IG1623045517", Bouwjaar=2016,
             DatumGeplaatst1eIngebruikstelling="2016-03-14T00:00:00"),
        dict(common, woID=2, plnID=40211, woSoort="SO", woGeplandeTijd="09:30 - 11:00",
             woTypeWerkzaamheden="Oplossen storing", woWerkzaamheden="Ketel slaat af, storingscode E133 (geen ontsteking)",
             KlantID=103, KlantNaam="Bakkerij Van Dijk", KlantStraatnaam="Dorpsstraat", KlantHuisnummer=45,
             KlantPostcode="3732 HJ", KlantWoonplaats="De Bilt", KlantEmailadres="info@bakkerijvandijk.example.nl",
             KlantContactpersoon="Henk van Dijk", KlantTelefoonnummer1Oms="Winkel", KlantTelefoonnummer1="030-2201234",
             KlantTelefoonnummer2Oms="Mobiel", KlantTelefoonnummer2="06-34567890", BetaalwijzeID=3, woVoldaanPer=3,
             mrkID=7, TypeID=9, Type="Calenta Ace 40c", Serienummer="RH19B0731", Bouwjaar=2019),
        dict(common, woID=3, plnID=40212, woSoort="OH", woGeplandeTijd="13:00 - 14:00",
             woWerkzaamheden="Onderhoud geiser, nieuwe klant", KlantID=0, KlantNaam="R. Smit", KlantStraatnaam="Parkweg",
             KlantHuisnummer=21, KlantPostcode="3707 AB", KlantWoonplaats="Zeist", KlantTelefoonnummer1Oms="Mobiel",
             KlantTelefoonnummer1="06-56789012", KlantNotitie="Sleutel bij de buren (nr. 23)", BetaalwijzeID=1, woVoldaanPer=1),
    ]


def kosten():
    lines = [(1, "Voorrijkosten met Comfort abonnement", 1, "33.00"), (1, "Sifon cv-ketel", 1, "27.50"),
             (2, "Uurloon", "1.5", "60.00"), (2, "Ontstekingselektrode", 1, "18.50"), (3, "Voorrijkosten zonder abonnement", 1, "50.00")]
    return [dict(ID=i, WOID=wo, Omschrijving=o, Aantal=a, Bedrag=b, Totaal=f"{float(a) * float(b):.2f}")
            for i, (wo, o, a, b) in enumerate(lines, 1)]


def storing(day):
    return [dict(plnID=40213, MonteurCode=MC, woDatum=f"{day.isoformat()}T10:15:00", woSoort="SO",
                 woGeplandeTijd="15:00 - 16:00", woTypeWerkzaamheden="Oplossen storing",
                 woWerkzaamheden="Geen warm water, ketel geeft storing F28", BetaalwijzeID=1, woVoldaanPer=1, KlantID=104,
                 KlantNaam="M. Visser", KlantStraatnaam="Lindenlaan", KlantHuisnummer=3, KlantHuisnummerToevoeging="bis",
                 KlantPostcode="3705 GB", KlantWoonplaats="Zeist", KlantEmailadres="m.visser@example.nl",
                 KlantContactpersoon="Marloes Visser", KlantTelefoonnummer1Oms="Mobiel", KlantTelefoonnummer1="06-45678901",
                 mrkID=8, TypeID=11, Type="ecoTEC plus VHR 30/5", Serienummer="21164500100253", Bouwjaar=2017)]


def xsd(table, columns):
    els, key = [], None
    for name, typ, default in columns:
        if default in ("auto", "key"):
            key = name
            auto = ' msdata:AutoIncrement="true" msdata:AutoIncrementSeed="1"' if default == "auto" else ""
            els.append(f'              <xs:element name="{name}"{auto} type="{XSD_TYPES[typ]}" />')
        else:
            dflt = f' default="{escape(default)}"' if default is not None else ""
            els.append(f'              <xs:element name="{name}" type="{XSD_TYPES[typ]}"{dflt} minOccurs="0" />')
    unique = (f'    <xs:unique name="Constraint1" msdata:PrimaryKey="true">\n      <xs:selector xpath=".//{table}" />\n'
              f'      <xs:field xpath="{key}" />\n    </xs:unique>\n') if key else ""
    return ('<?xml version="1.0" standalone="yes"?>\n'
            '<xs:schema id="NewDataSet" xmlns="" xmlns:xs="http://www.w3.org/2001/XMLSchema" xmlns:msdata="urn:schemas-microsoft-com:xml-msdata">\n'
            f'  <xs:element name="NewDataSet" msdata:IsDataSet="true" msdata:MainDataTable="{table}" msdata:UseCurrentLocale="true">\n'
            '    <xs:complexType>\n      <xs:choice minOccurs="0" maxOccurs="unbounded">\n'
            f'        <xs:element name="{table}">\n          <xs:complexType>\n            <xs:sequence>\n'
            + "\n".join(els) + '\n            </xs:sequence>\n          </xs:complexType>\n        </xs:element>\n'
            '      </xs:choice>\n    </xs:complexType>\n' + unique + '  </xs:element>\n</xs:schema>\n')


def xml(table, columns, rows):
    # ReadXml leaves a missing element DBNull (the XSD default only serves NewRow), so every
    # column with a default is written out.
    out = ['<?xml version="1.0" standalone="yes"?>', "<NewDataSet>"]
    for row in rows:
        out.append(f"  <{table}>")
        values = [(n, row.get(n, d if d not in ("auto", "key") else None)) for n, _, d in columns]
        out += [f"    <{n}>{escape(str(v))}</{n}>" for n, v in values if v is not None]
        out.append(f"  </{table}>")
    return "\n".join(out + ["</NewDataSet>", ""])


def write(path, text):
    with open(path, "w", encoding="utf-8", newline="\n") as f:
        f.write(text)
    print("  " + path)


def main(sftp, http, host, port, user, password):
    day = datetime.date.today()
    ymd = day.strftime("%Y%m%d")
    dl = os.path.join(sftp, "Download")
    os.makedirs(os.path.join(http, "appdata"), exist_ok=True)
    settings = [host, port, TIMEOUT, user, password, DEVICE_FOLDER, APP_SETTINGS_PASSWORD]
    write(os.path.join(http, "appdata", "settings.dat"), "\n".join([SERVER_KEY] + [encrypt(SERVER_KEY, v) for v in settings]) + "\n")
    tablet = [host, port, TIMEOUT, user, password, UPLOAD_FOLDER, DOWNLOAD_FOLDER] + MONTEUR
    write(os.path.join(sftp, "devices", device_id() + ".dat"), "\n".join([TABLET_KEY] + [encrypt(TABLET_KEY, v) for v in tablet]) + "\n")
    for stem, (table, columns) in TABLES.items():
        if stem in ROWS:
            write(os.path.join(dl, "xsd", f"{MC}_{stem}.xsd"), xsd(table, columns))
            write(os.path.join(dl, "xsd", f"{MC}_{stem}.xml"), xml(table, columns, ROWS[stem]))
    write(os.path.join(dl, "xsd", f"{MC}_werkorder.xsd"), xsd("Werkorders", WERKORDER_COLS))
    write(os.path.join(dl, "merken.xsd"), xsd(*TABLES["merken"]))  # the current brand list, read by the Merken page
    write(os.path.join(dl, "merken.xml"), xml(*TABLES["merken"], ROWS["merken"]))
    write(os.path.join(dl, "werkorderkosten.xsd"), xsd(*TABLES["werkorderkosten"]))
    write(os.path.join(dl, "werkorderfoto.xsd"), xsd(*TABLES["werkorderfoto"]))
    write(os.path.join(dl, f"{MC}_{ymd}_WO.xml"), xml("Werkorders", WERKORDER_COLS, werkorders(day)))
    write(os.path.join(dl, f"{MC}_{ymd}_WO_Kosten.xml"), xml(*TABLES["werkorderkosten"], kosten()))
    write(os.path.join(dl, f"{MC}_{ymd}_SWO_40213.xml"), xml("Werkorders", WERKORDER_COLS, storing(day)))


if __name__ == "__main__":
    main(*sys.argv[1:7])
