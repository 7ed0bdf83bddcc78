CREATE TABLE Users (sUserId TEXT PRIMARY KEY, sUserName TEXT, sGroupId TEXT, bAdmin INTEGER);
CREATE TABLE Exchange (nExchangeID INTEGER PRIMARY KEY, sExchangeName TEXT);
-- nOfferType: 1 IPO, 2 OFS
CREATE TABLE IPOMaster (sIPOCode TEXT PRIMARY KEY, nOfferType INTEGER, dBidCloseDate TEXT);
-- sManual Y: entered by the desk; sBankAccountNo set: paid by ASBA, else by cheque
CREATE TABLE IPOApplication (sApplicationNo TEXT PRIMARY KEY, sIPOCode TEXT, nExchangeID INTEGER,
    dApplicationDate TEXT, sClientId TEXT, nBidQty INTEGER, nBidPrice REAL, nAllottedQty INTEGER,
    sEnteredBy TEXT, sManual TEXT, sBankName TEXT, sASBABranch TEXT, sBankAccountNo TEXT);

INSERT INTO Users VALUES ('ADMIN', 'Desk Admin', 'HO', 1), ('C001', 'Ravi Kumar', 'G1', 0),
    ('C002', 'Priya Shah', 'G1', 0), ('C003', 'Amit Rao', 'G2', 0);
INSERT INTO Exchange VALUES (1, 'NSE'), (2, 'BSE');
INSERT INTO IPOMaster VALUES ('ALPHA', 1, '2026-11-05'), ('BETA', 1, '2026-11-20'), ('GAMMA', 2, '2026-11-12'),
    ('DELTA', 2, '2026-11-25'), ('FUTURE', 1, '2099-12-31');
INSERT INTO IPOApplication VALUES
    ('A1001', 'ALPHA', 1, '2026-11-02', 'C001', 100, 250, 100, 'C001', 'N', 'HDFC Bank', 'Fort', '50100001'),
    ('A1002', 'ALPHA', 2, '2026-11-03', 'C002', 200, 250, 0, 'ADMIN', 'Y', NULL, NULL, NULL),
    ('A1003', 'ALPHA', 1, '2026-11-04', 'C003', 50, 250, 50, 'ADMIN', 'Y', 'ICICI Bank', 'Andheri', '60200002'),
    ('A1004', 'BETA', 1, '2026-11-15', 'C001', 60, 120, 0, 'C001', 'N', NULL, NULL, NULL),
    ('A1005', 'BETA', 2, '2026-11-16', 'C002', 120, 120, 60, 'C002', 'N', 'SBI', 'Nariman Point', '70300003'),
    ('A1006', 'BETA', 1, '2026-11-18', 'C003', 30, 120, 0, 'ADMIN', 'Y', NULL, NULL, NULL),
    ('A1007', 'BETA', 2, '2026-11-19', 'C001', 90, 120, 90, 'ADMIN', 'Y', 'HDFC Bank', 'Fort', '50100001'),
    ('A1008', 'GAMMA', 1, '2026-11-10', 'C002', 40, 500, 40, 'C002', 'N', NULL, NULL, NULL);
