-- Rows for trying the example: three members (one without e-mail), the states and types of a
-- document, one document at /tmp/beispiel.pcs (created by the example when missing), and the
-- customer's SMTP server on 127.0.0.1.
INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, FIRSTNAME, SURNAME, EMAIL, UID, PWD) VALUES (1, 1, 'Anna', 'Berg', 'anna@example.com', 'aberg', 'geheim');
INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, FIRSTNAME, SURNAME, EMAIL) VALUES (2, 1, 'Bernd', 'Brandt', 'bernd@example.com');
INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, FIRSTNAME, SURNAME) VALUES (3, 1, 'Clara', 'Busch');
INSERT INTO CIS_PO_PCD_STATE (ID, DISPLAY_TEXT) VALUES (1, 'Neu');
INSERT INTO CIS_PO_PCD_STATE (ID, DISPLAY_TEXT) VALUES (2, 'Versandt');
INSERT INTO CIS_PO_PCD_TYPE (ID, DISPLAY_TEXT) VALUES (1, 'Angebot');
INSERT INTO CIS_PO_PCD_TYPE (ID, DISPLAY_TEXT) VALUES (2, 'Bericht');
INSERT INTO CIS_PO_PCD (ID, PATH, DESCRIPTION, CREATOR_ID, CREATE_DATE, STATE_ID, TYPE_ID, NOTE) VALUES (1, '/tmp/beispiel.pcs', 'Angebot Halle 3', 1, '2024-05-02', 1, 1, 'Bitte prüfen');
UPDATE CIS_CUSTOMER SET SMTP_SERVER = '127.0.0.1' WHERE ID = 1;
