-- Stand-in schema: the tables of src/db/WeldeTiaDb.sql rendered for SQLite, which the SQL Server
-- stand-in (sqlserver.py) creates in a new database file. Identity keys are INTEGER PRIMARY KEY
-- AUTOINCREMENT (read back as BigInt); every other column keeps its T-SQL type name, which tells
-- the stand-in the type to answer with. Dates are kept as text 'YYYY-MM-DD HH:MM:SS.fff'.
CREATE TABLE Adresa (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Obec NVARCHAR(50),
    Ulica NVARCHAR(50),
    Cislo_Ulice VARCHAR(10),
    PSC VARCHAR(5)
);
CREATE TABLE Kontakt (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Mobil VARCHAR(20),
    Telefon VARCHAR(20),
    Fax VARCHAR(20),
    Email NVARCHAR(50)
);
CREATE TABLE FyzickaOsoba (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Meno NVARCHAR(20),
    Priezvisko NVARCHAR(50),
    Titul_Pred VARCHAR(10),
    Titul_Za NVARCHAR(10),
    Adresa_ID BIGINT REFERENCES Adresa (ID),
    Kontakt_ID BIGINT REFERENCES Kontakt (ID)
);
CREATE TABLE PravnickaOsoba (
    ICO INT NOT NULL PRIMARY KEY,
    Nazov VARCHAR(50),
    Adresa_ID BIGINT REFERENCES Adresa (ID),
    Kontakt_ID BIGINT REFERENCES Kontakt (ID),
    Konatel_ID BIGINT REFERENCES FyzickaOsoba (ID)
);
CREATE TABLE Drzitel (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    FyzickaOsoba_ID BIGINT REFERENCES FyzickaOsoba (ID),
    PravnickaOsoba_ID INT REFERENCES PravnickaOsoba (ICO)
);
CREATE TABLE Farma (
    Cislo VARCHAR(6) NOT NULL PRIMARY KEY,
    Nazov NVARCHAR(100),
    Adresa_ID BIGINT REFERENCES Adresa (ID),
    Kontakt_ID BIGINT REFERENCES Kontakt (ID),
    Drzitel_ID BIGINT REFERENCES Drzitel (ID),
    Licencia BIT NOT NULL
);
CREATE TABLE Krajina (
    Kod CHAR(2) NOT NULL PRIMARY KEY,
    Nazov VARCHAR(50),
    EU BIT,
    PocetPouziti BIGINT NOT NULL DEFAULT 0
);
CREATE TABLE Register (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CisloFarmy VARCHAR(6) NOT NULL REFERENCES Farma (Cislo),
    Datum DATE NOT NULL,
    Druh INT NOT NULL,
    Kategoria CHAR(1) NOT NULL,
    Charakter CHAR(2) NOT NULL,
    Dodavatel_Odberatel VARCHAR(6),
    KodKrajiny CHAR(2) REFERENCES Krajina (Kod),
    KonecnyStav INT NOT NULL
);
CREATE TABLE RegisterChovu (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Register_ID BIGINT NOT NULL UNIQUE REFERENCES Register (ID) ON DELETE CASCADE,
    Uhyn INT NOT NULL,
    Strata INT NOT NULL,
    DrobnyPredaj INT NOT NULL,
    Vyvoz INT NOT NULL,
    Dovoz INT NOT NULL,
    Prisun INT NOT NULL,
    Odsun INT NOT NULL
);
CREATE TABLE RegisterLiahne (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Register_ID BIGINT NOT NULL UNIQUE REFERENCES Register (ID) ON DELETE CASCADE,
    Naskladnenie INT NOT NULL,
    Vyradenie INT NOT NULL,
    Vyliahnutie INT NOT NULL,
    Predaj INT NOT NULL,
    Vyvoz INT NOT NULL,
    Odsun INT NOT NULL
);
CREATE TABLE Presun (
    Register_ID BIGINT NOT NULL PRIMARY KEY REFERENCES Register (ID) ON DELETE CASCADE,
    Sprostredkovatel VARCHAR(6) REFERENCES Farma (Cislo),
    Zruseny BIT NOT NULL
);
CREATE TABLE Hlasenie (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CisloFarmy VARCHAR(6) NOT NULL REFERENCES Farma (Cislo) ON DELETE CASCADE,
    DatumHlasenia DATE NOT NULL,
    DatumOdoslania DATE,
    DatumVytvorenia DATE
);
CREATE TABLE PocetZvieratNaFarme (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CisloFarmy VARCHAR(6) NOT NULL REFERENCES Farma (Cislo),
    Druh INT NOT NULL,
    Kategoria CHAR(1) NOT NULL,
    Charakter CHAR(2) NOT NULL,
    Pocet INT NOT NULL
);
