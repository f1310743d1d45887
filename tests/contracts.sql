-- The contracts that the tests read; dates are seconds since 1 Jan 1980.
DELETE FROM ContractMaster;
DELETE FROM SpanMargin;
INSERT INTO ContractMaster (nExchangeId, nMarketSegmentId, nToken, sExchangeName, sSymbol, sSeries, sInstrumentName,
    nExpiryDate, nStrikePrice, sOptionType, sSecurityDesc, nRegularLot, nPriceTick, nDecimalLocator, sTradeCurrency,
    sBaseCurrency, nReferanceRate, nIssueMaturityDate, sAssetName, nIssuePDate, nPriceQuotFactor, sPriceQuotUnit,
    nMarginTypeIndicator, nMarginMultiplier, nIntrinsicValue, nIssueStartDate, nExposureMarginAdditional,
    nAdditionalShortMargin, nAdditionalLongMargin, sQtyUnit, nMaxSingleTransactionQty, nMaxSingleTransactionValue)
VALUES
    (2, 2, 1001, 'NSE', 'INFY', 'XX', 'OPTSTK', 1456531200, 154550, 'CE', 'INFY 26FEB2026 1545.50 CE', 400, 5, 100, NULL,
     NULL, NULL, 1456531200, 'INFY', NULL, 1, 'Rs', 1, 20, 25000, 1450224000, NULL, NULL, NULL, 'Shares', 10000, -1),
    (1024, 13, 2001, 'NSE', 'USDINR', 'XX', 'OPTCUR', 1456358400, 825000, 'CE', 'USDINR 24FEB2026 82.5 CE', 1000, 25, 10000,
     'INR', 'USD', 825000, 1456358400, 'USD', NULL, 1, 'USD', NULL, NULL, NULL, 1452902400, NULL, NULL, NULL, NULL, NULL, NULL),
    (4096, 7, 4001, 'NCDEX', 'GUARSEED', 'XX', 'FUTCOM', 1458432000, NULL, NULL, 'GUARSEED 20MAR2026', 10, 25, 100,
     NULL, NULL, NULL, 1458493200, 'GUARSEED', NULL, 100, 'Kg', 2, 1250, NULL, 1443776400, -1, 7.25, 12.5, 'MT', 500, 900000);
INSERT INTO SpanMargin VALUES (2, 1001, 125000.50, 98000.25, 150000.75, 120000.00);
