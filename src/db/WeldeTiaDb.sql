-- WeldeTia database: the tables behind the entities in this folder, the country code list, and
-- the triggers that keep dbo.Hlasenie and dbo.Presun in step with dbo.Register.

CREATE TABLE dbo.Adresa (
    ID BIGINT IDENTITY NOT NULL PRIMARY KEY,
    Obec NVARCHAR(50) NULL,
    Ulica NVARCHAR(50) NULL,
    Cislo_Ulice VARCHAR(10) NULL,
    PSC VARCHAR(5) NULL
);

CREATE TABLE dbo.Kontakt (
    ID BIGINT IDENTITY NOT NULL PRIMARY KEY,
    Mobil VARCHAR(20) NULL,
    Telefon VARCHAR(20) NULL,
    Fax VARCHAR(20) NULL,
    Email NVARCHAR(50) NULL
);

CREATE TABLE dbo.FyzickaOsoba (
    ID BIGINT IDENTITY NOT NULL PRIMARY KEY,
    Meno NVARCHAR(20) NULL,
    Priezvisko NVARCHAR(50) NULL,
    Titul_Pred VARCHAR(10) NULL,
    Titul_Za NVARCHAR(10) NULL,
    Adresa_ID BIGINT NULL REFERENCES dbo.Adresa (ID),
    Kontakt_ID BIGINT NULL REFERENCES dbo.Kontakt (ID)
);

CREATE TABLE dbo.PravnickaOsoba (
    ICO INT NOT NULL PRIMARY KEY,
    Nazov VARCHAR(50) COLLATE Slovak_CI_AS NULL,
    Adresa_ID BIGINT NULL REFERENCES dbo.Adresa (ID),
    Kontakt_ID BIGINT NULL REFERENCES dbo.Kontakt (ID),
    Konatel_ID BIGINT NULL REFERENCES dbo.FyzickaOsoba (ID)
);

CREATE TABLE dbo.Drzitel (
    ID BIGINT IDENTITY NOT NULL PRIMARY KEY,
    FyzickaOsoba_ID BIGINT NULL REFERENCES dbo.FyzickaOsoba (ID),
    PravnickaOsoba_ID INT NULL REFERENCES dbo.PravnickaOsoba (ICO)
);

CREATE TABLE dbo.Krajina (
    Kod CHAR(2) NOT NULL PRIMARY KEY,
    Nazov VARCHAR(50) COLLATE Slovak_CI_AS NULL,
    EU BIT NULL,
    PocetPouziti BIGINT NOT NULL DEFAULT 0
);

CREATE TABLE dbo.Farma (
    Cislo VARCHAR(6) NOT NULL PRIMARY KEY,
    Nazov NVARCHAR(100) NULL,
    Adresa_ID BIGINT NULL REFERENCES dbo.Adresa (ID),
    Kontakt_ID BIGINT NULL REFERENCES dbo.Kontakt (ID),
    Drzitel_ID BIGINT NULL REFERENCES dbo.Drzitel (ID),
    Licencia BIT NOT NULL DEFAULT 0
);

CREATE TABLE dbo.Register (
    ID BIGINT IDENTITY NOT NULL PRIMARY KEY NONCLUSTERED,
    CisloFarmy VARCHAR(6) NOT NULL REFERENCES dbo.Farma (Cislo),
    Datum DATE NOT NULL,
    Druh INT NOT NULL,
    Kategoria CHAR(1) NOT NULL,
    Charakter CHAR(2) NOT NULL,
    Dodavatel_Odberatel VARCHAR(6) NULL,
    KodKrajiny CHAR(2) NULL REFERENCES dbo.Krajina (Kod),
    KonecnyStav INT NOT NULL
);

CREATE TABLE dbo.RegisterChovu (
    ID BIGINT IDENTITY NOT NULL PRIMARY KEY,
    Register_ID BIGINT NOT NULL UNIQUE REFERENCES dbo.Register (ID) ON DELETE CASCADE,
    Uhyn INT NOT NULL,
    Strata INT NOT NULL,
    DrobnyPredaj INT NOT NULL,
    Vyvoz INT NOT NULL,
    Dovoz INT NOT NULL,
    Prisun INT NOT NULL,
    Odsun INT NOT NULL
);

CREATE TABLE dbo.RegisterLiahne (
    ID BIGINT IDENTITY NOT NULL PRIMARY KEY,
    Register_ID BIGINT NOT NULL UNIQUE REFERENCES dbo.Register (ID) ON DELETE CASCADE,
    Naskladnenie INT NOT NULL,
    Vyradenie INT NOT NULL,
    Vyliahnutie INT NOT NULL,
    Predaj INT NOT NULL,
    Vyvoz INT NOT NULL,
    Odsun INT NOT NULL
);

CREATE TABLE dbo.Presun (
    Register_ID BIGINT NOT NULL PRIMARY KEY REFERENCES dbo.Register (ID) ON DELETE CASCADE,
    Sprostredkovatel VARCHAR(6) NULL REFERENCES dbo.Farma (Cislo),
    Zruseny BIT NOT NULL DEFAULT 0
);

-- One report per farm and month, dated the first day of the month.
CREATE TABLE dbo.Hlasenie (
    ID BIGINT IDENTITY NOT NULL PRIMARY KEY,
    CisloFarmy VARCHAR(6) NOT NULL REFERENCES dbo.Farma (Cislo) ON DELETE CASCADE,
    DatumHlasenia DATE NOT NULL,
    DatumOdoslania DATE NULL,
    DatumVytvorenia DATE NULL,
    UNIQUE (CisloFarmy, DatumHlasenia)
);

CREATE TABLE dbo.PocetZvieratNaFarme (
    ID BIGINT IDENTITY NOT NULL PRIMARY KEY,
    CisloFarmy VARCHAR(6) NOT NULL REFERENCES dbo.Farma (Cislo),
    Druh INT NOT NULL,
    Kategoria CHAR(1) NOT NULL,
    Charakter CHAR(2) NOT NULL,
    Pocet INT NOT NULL,
    UNIQUE (CisloFarmy, Druh, Kategoria, Charakter)
);

INSERT INTO dbo.Krajina (Kod, Nazov, EU) VALUES
    ('AT', N'Rakúsko', 1), ('BE', N'Belgicko', 1), ('BG', N'Bulharsko', 1), ('CY', N'Cyprus', 1),
    ('CZ', N'Česko', 1), ('DE', N'Nemecko', 1), ('DK', N'Dánsko', 1), ('EE', N'Estónsko', 1),
    ('ES', N'Španielsko', 1), ('FI', N'Fínsko', 1), ('FR', N'Francúzsko', 1), ('GR', N'Grécko', 1),
    ('HR', N'Chorvátsko', 1), ('HU', N'Maďarsko', 1), ('IE', N'Írsko', 1), ('IT', N'Taliansko', 1),
    ('LT', N'Litva', 1), ('LU', N'Luxembursko', 1), ('LV', N'Lotyšsko', 1), ('MT', N'Malta', 1),
    ('NL', N'Holandsko', 1), ('PL', N'Poľsko', 1), ('PT', N'Portugalsko', 1), ('RO', N'Rumunsko', 1),
    ('SE', N'Švédsko', 1), ('SI', N'Slovinsko', 1), ('SK', N'Slovensko', 1),
    ('AD', N'Andorra', 0), ('AL', N'Albánsko', 0), ('BA', N'Bosna a Hercegovina', 0),
    ('BY', N'Bielorusko', 0), ('CH', N'Švajčiarsko', 0), ('GB', N'Spojené kráľovstvo', 0),
    ('IS', N'Island', 0), ('LI', N'Lichtenštajnsko', 0), ('MC', N'Monako', 0), ('MD', N'Moldavsko', 0),
    ('ME', N'Čierna Hora', 0), ('MK', N'Severné Macedónsko', 0), ('NO', N'Nórsko', 0),
    ('RS', N'Srbsko', 0), ('RU', N'Rusko', 0), ('SM', N'San Maríno', 0), ('TR', N'Turecko', 0),
    ('UA', N'Ukrajina', 0), ('VA', N'Vatikán', 0),
    ('US', N'Spojené štáty americké', 0), ('CA', N'Kanada', 0), ('BR', N'Brazília', 0),
    ('AR', N'Argentína', 0), ('CN', N'Čína', 0), ('JP', N'Japonsko', 0), ('IL', N'Izrael', 0),
    ('TH', N'Thajsko', 0), ('AE', N'Spojené arabské emiráty', 0), ('SA', N'Saudská Arábia', 0),
    ('EG', N'Egypt', 0), ('ZA', N'Južná Afrika', 0);
GO

-- A day recorded in a month that has no report yet creates that month's report row, not yet
-- created (DatumVytvorenia NULL).
CREATE TRIGGER dbo.TR_Register_Hlasenie ON dbo.Register AFTER INSERT, UPDATE AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO dbo.Hlasenie (CisloFarmy, DatumHlasenia)
    SELECT DISTINCT i.CisloFarmy, DATEADD(DAY, 1 - DAY(i.Datum), i.Datum)
    FROM inserted i
    WHERE NOT EXISTS (SELECT 1 FROM dbo.Hlasenie h
                      WHERE h.CisloFarmy = i.CisloFarmy AND h.DatumHlasenia = DATEADD(DAY, 1 - DAY(i.Datum), i.Datum));
END
GO

-- A day with a counterpart farm is a transfer: it gets its Presun row, without an intermediary,
-- and loses it when the counterpart is cleared (NULL or empty).
CREATE TRIGGER dbo.TR_Register_Presun ON dbo.Register AFTER INSERT, UPDATE AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.Presun
    WHERE Register_ID IN (SELECT ID FROM inserted WHERE ISNULL(Dodavatel_Odberatel, '') = '');
    INSERT INTO dbo.Presun (Register_ID, Zruseny)
    SELECT i.ID, 0
    FROM inserted i
    WHERE ISNULL(i.Dodavatel_Odberatel, '') <> ''
      AND NOT EXISTS (SELECT 1 FROM dbo.Presun p WHERE p.Register_ID = i.ID);
END
GO
