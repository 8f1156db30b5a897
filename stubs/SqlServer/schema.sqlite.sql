-- Stand-in schema: src/db/WeldeTiaDb.sql rendered for SQLite, which the SQL Server stand-in
-- (sqlserver.py) runs on a new database file. Identity keys are INTEGER PRIMARY KEY AUTOINCREMENT
-- (answered as BigInt); every other column keeps its T-SQL type name, which tells the stand-in the
-- type to answer with. Dates are kept as text 'YYYY-MM-DD HH:MM:SS.fff'. The triggers are row
-- triggers, one per event.

CREATE TABLE Adresa (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Obec NVARCHAR(50) NULL,
    Ulica NVARCHAR(50) NULL,
    Cislo_Ulice VARCHAR(10) NULL,
    PSC VARCHAR(5) NULL
);

CREATE TABLE Kontakt (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Mobil VARCHAR(20) NULL,
    Telefon VARCHAR(20) NULL,
    Fax VARCHAR(20) NULL,
    Email NVARCHAR(50) NULL
);

CREATE TABLE FyzickaOsoba (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Meno NVARCHAR(20) NULL,
    Priezvisko NVARCHAR(50) NULL,
    Titul_Pred VARCHAR(10) NULL,
    Titul_Za NVARCHAR(10) NULL,
    Adresa_ID BIGINT NULL REFERENCES Adresa (ID),
    Kontakt_ID BIGINT NULL REFERENCES Kontakt (ID)
);

CREATE TABLE PravnickaOsoba (
    ICO INT NOT NULL PRIMARY KEY,
    Nazov VARCHAR(50) NULL,
    Adresa_ID BIGINT NULL REFERENCES Adresa (ID),
    Kontakt_ID BIGINT NULL REFERENCES Kontakt (ID),
    Konatel_ID BIGINT NULL REFERENCES FyzickaOsoba (ID)
);

CREATE TABLE Drzitel (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    FyzickaOsoba_ID BIGINT NULL REFERENCES FyzickaOsoba (ID),
    PravnickaOsoba_ID INT NULL REFERENCES PravnickaOsoba (ICO)
);

CREATE TABLE Krajina (
    Kod CHAR(2) NOT NULL PRIMARY KEY,
    Nazov VARCHAR(50) NULL,
    EU BIT NULL,
    PocetPouziti BIGINT NOT NULL DEFAULT 0
);

CREATE TABLE Farma (
    Cislo VARCHAR(6) NOT NULL PRIMARY KEY,
    Nazov NVARCHAR(100) NULL,
    Adresa_ID BIGINT NULL REFERENCES Adresa (ID),
    Kontakt_ID BIGINT NULL REFERENCES Kontakt (ID),
    Drzitel_ID BIGINT NULL REFERENCES Drzitel (ID),
    Licencia BIT NOT NULL DEFAULT 0
);

CREATE TABLE Register (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CisloFarmy VARCHAR(6) NOT NULL REFERENCES Farma (Cislo),
    Datum DATE NOT NULL,
    Druh INT NOT NULL,
    Kategoria CHAR(1) NOT NULL,
    Charakter CHAR(2) NOT NULL,
    Dodavatel_Odberatel VARCHAR(6) NULL,
    KodKrajiny CHAR(2) NULL REFERENCES Krajina (Kod),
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
    Sprostredkovatel VARCHAR(6) NULL REFERENCES Farma (Cislo),
    Zruseny BIT NOT NULL DEFAULT 0
);

-- One report per farm and month, dated the first day of the month.
CREATE TABLE Hlasenie (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CisloFarmy VARCHAR(6) NOT NULL REFERENCES Farma (Cislo) ON DELETE CASCADE,
    DatumHlasenia DATE NOT NULL,
    DatumOdoslania DATE NULL,
    DatumVytvorenia DATE NULL,
    UNIQUE (CisloFarmy, DatumHlasenia)
);

CREATE TABLE PocetZvieratNaFarme (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CisloFarmy VARCHAR(6) NOT NULL REFERENCES Farma (Cislo),
    Druh INT NOT NULL,
    Kategoria CHAR(1) NOT NULL,
    Charakter CHAR(2) NOT NULL,
    Pocet INT NOT NULL,
    UNIQUE (CisloFarmy, Druh, Kategoria, Charakter)
);

INSERT INTO Krajina (Kod, Nazov, EU) VALUES
    ('AT', 'Rakúsko', 1), ('BE', 'Belgicko', 1), ('BG', 'Bulharsko', 1), ('CY', 'Cyprus', 1),
    ('CZ', 'Česko', 1), ('DE', 'Nemecko', 1), ('DK', 'Dánsko', 1), ('EE', 'Estónsko', 1),
    ('ES', 'Španielsko', 1), ('FI', 'Fínsko', 1), ('FR', 'Francúzsko', 1), ('GR', 'Grécko', 1),
    ('HR', 'Chorvátsko', 1), ('HU', 'Maďarsko', 1), ('IE', 'Írsko', 1), ('IT', 'Taliansko', 1),
    ('LT', 'Litva', 1), ('LU', 'Luxembursko', 1), ('LV', 'Lotyšsko', 1), ('MT', 'Malta', 1),
    ('NL', 'Holandsko', 1), ('PL', 'Poľsko', 1), ('PT', 'Portugalsko', 1), ('RO', 'Rumunsko', 1),
    ('SE', 'Švédsko', 1), ('SI', 'Slovinsko', 1), ('SK', 'Slovensko', 1),
    ('AD', 'Andorra', 0), ('AL', 'Albánsko', 0), ('BA', 'Bosna a Hercegovina', 0),
    ('BY', 'Bielorusko', 0), ('CH', 'Švajčiarsko', 0), ('GB', 'Spojené kráľovstvo', 0),
    ('IS', 'Island', 0), ('LI', 'Lichtenštajnsko', 0), ('MC', 'Monako', 0), ('MD', 'Moldavsko', 0),
    ('ME', 'Čierna Hora', 0), ('MK', 'Severné Macedónsko', 0), ('NO', 'Nórsko', 0),
    ('RS', 'Srbsko', 0), ('RU', 'Rusko', 0), ('SM', 'San Maríno', 0), ('TR', 'Turecko', 0),
    ('UA', 'Ukrajina', 0), ('VA', 'Vatikán', 0),
    ('US', 'Spojené štáty americké', 0), ('CA', 'Kanada', 0), ('BR', 'Brazília', 0),
    ('AR', 'Argentína', 0), ('CN', 'Čína', 0), ('JP', 'Japonsko', 0), ('IL', 'Izrael', 0),
    ('TH', 'Thajsko', 0), ('AE', 'Spojené arabské emiráty', 0), ('SA', 'Saudská Arábia', 0),
    ('EG', 'Egypt', 0), ('ZA', 'Južná Afrika', 0);

-- A day recorded in a month that has no report yet creates that month's report row, not yet
-- created (DatumVytvorenia NULL).
CREATE TRIGGER TR_Register_Hlasenie_Insert AFTER INSERT ON Register FOR EACH ROW
BEGIN
    INSERT INTO Hlasenie (CisloFarmy, DatumHlasenia)
    SELECT NEW.CisloFarmy, substr(NEW.Datum, 1, 8) || '01 00:00:00.000'
    WHERE NOT EXISTS (SELECT 1 FROM Hlasenie h
                      WHERE h.CisloFarmy = NEW.CisloFarmy AND h.DatumHlasenia = substr(NEW.Datum, 1, 8) || '01 00:00:00.000');
END;

CREATE TRIGGER TR_Register_Hlasenie_Update AFTER UPDATE ON Register FOR EACH ROW
BEGIN
    INSERT INTO Hlasenie (CisloFarmy, DatumHlasenia)
    SELECT NEW.CisloFarmy, substr(NEW.Datum, 1, 8) || '01 00:00:00.000'
    WHERE NOT EXISTS (SELECT 1 FROM Hlasenie h
                      WHERE h.CisloFarmy = NEW.CisloFarmy AND h.DatumHlasenia = substr(NEW.Datum, 1, 8) || '01 00:00:00.000');
END;

-- A day with a counterpart farm is a transfer: it gets its Presun row, without an intermediary,
-- and loses it when the counterpart is cleared (NULL or empty).
CREATE TRIGGER TR_Register_Presun_Insert AFTER INSERT ON Register FOR EACH ROW
BEGIN
    INSERT INTO Presun (Register_ID, Zruseny)
    SELECT NEW.ID, 0
    WHERE IFNULL(NEW.Dodavatel_Odberatel, '') <> '';
END;

CREATE TRIGGER TR_Register_Presun_Update AFTER UPDATE ON Register FOR EACH ROW
BEGIN
    DELETE FROM Presun WHERE Register_ID = NEW.ID AND IFNULL(NEW.Dodavatel_Odberatel, '') = '';
    INSERT INTO Presun (Register_ID, Zruseny)
    SELECT NEW.ID, 0
    WHERE IFNULL(NEW.Dodavatel_Odberatel, '') <> ''
      AND NOT EXISTS (SELECT 1 FROM Presun p WHERE p.Register_ID = NEW.ID);
END;
